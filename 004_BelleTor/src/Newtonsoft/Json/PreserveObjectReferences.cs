/*
 * Declares two option enums, one for constructor choice and one for date text format.
 */
using System.Security.Policy;

namespace Newtonsoft.Json {
    internal enum ConstructorMode {
        Default,

        AllowNonPublicDefaultConstructor
    }

    internal enum DateFormatStyle {
        IsoDateFormat,
        MicrosoftDateFormat
    }
}
