/*
 * Lets callers edit the security descriptor of a native object reached through a handle, using raw
 * integer access masks. GenericSecurity reads the requested sections from the handle when it is
 * constructed. Callers then add or remove rules and call Persist to write the result back to a
 * handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Clarity.ProcessUtils.Utilities
{
    internal class GenericAccessRule : AccessRule
    {
        /// <summary>
        /// Rules are built as non-inherited, with no inheritance or propagation flags, so they
        /// apply only to the object itself.
        /// </summary>
        public GenericAccessRule(IdentityReference identity, int accessMask, AccessControlType type)
            : base(identity, accessMask, false, InheritanceFlags.None, PropagationFlags.None, type)
        {
        }
    }

    internal class GenericSecurity : NativeObjectSecurity
    {
        public GenericSecurity(bool isContainer, ResourceType resType, SafeHandle objectHandle, AccessControlSections sectionsRequested)
            : base(isContainer, resType, objectHandle, sectionsRequested)
        {
        }

        /// <summary>
        /// The new modifier exposes the base class's protected Persist publicly, and the two
        /// methods below do the same for adding and removing rules.
        /// </summary>
        public new void Persist(SafeHandle handle, AccessControlSections includeSections)
        {
            base.Persist(handle, includeSections);
        }

        public new void AddAccessRule(AccessRule rule)
        {
            base.AddAccessRule(rule);
        }

        public new void RemoveAccessRule(AccessRule rule)
        {
            base.RemoveAccessRule(rule);
        }

        #region overrides
        /// <summary>
        /// Access masks are plain ints, matching what GenericAccessRule takes.
        /// </summary>
        public override System.Type AccessRightType
        {
            get { return typeof(int); }
        }

        /// <summary>
        /// The inheritance arguments are dropped, so rules that the base class builds through this
        /// factory also come out non-inherited.
        /// </summary>
        public override AccessRule AccessRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
        {
            return new GenericAccessRule(identityReference, accessMask, type);
        }

        public override System.Type AccessRuleType
        {
            get { return typeof(AccessRule); }
        }

        /// <summary>
        /// Audit rules cannot be created here; any call ends in NotSupportedException.
        /// </summary>
        public override AuditRule AuditRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags)
        {
            throw new NotSupportedException("Audit rules are not supported.");
        }

        public override System.Type AuditRuleType
        {
            get { return typeof(AuditRule); }
        }


        #endregion


    }
}
