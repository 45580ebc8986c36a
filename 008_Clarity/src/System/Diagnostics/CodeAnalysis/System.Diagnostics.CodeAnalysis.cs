#if !NETCOREAPP3_0_OR_GREATER
// ncrunch: keep on
// ncrunch: no coverage start

using System;

namespace System.Diagnostics.CodeAnalysis {
    /// <summary>Specifies that an output may be <see langword="null"/> even if the type is non-nullable.</summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue,
        AllowMultiple = true)]
    internal sealed class AnnotationAttribute : Attribute {
        public AnnotationAttribute() { }
    }
    /// <summary>Specifies that when a method returns <see cref="ReturnValue"/>, the parameter will not be <see langword="null"/> even if the corresponding type allows it.</summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    internal sealed class ReturnValueConditionAttribute : Attribute {
        /// <summary>
        /// Initializes the attribute with the specified return value condition.
        /// </summary>
        /// <param name="returnValue">
        /// The return value condition. If the method returns this value, the associated parameter will not be <see langword="null"/>.
        /// </param>
        public ReturnValueConditionAttribute(bool returnValue) => ReturnValue = returnValue;

        /// <summary>Gets the return value condition.</summary>
        public bool ReturnValue { get; }
    }
    /// <summary>Specifies that the method will not return if the associated <see cref="bool"/> parameter is passed the specified value.</summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal class ParameterValueConditionAttribute : Attribute {
        /// <summary>Initializes the attribute with the specified parameter value.</summary>
        public ParameterValueConditionAttribute(bool parameterValue) => ParameterValue = parameterValue;

        /// <summary>Gets the condition parameter value.</summary>
        public bool ParameterValue { get; }
    }
}

// ncrunch: no coverage end
#endif
