/*
 * Builds a CustomerErrorReport for an exception, tagged with the executing assembly and the
 * caller's extra text. ShowCER logs the report through ExternalApp and shows it with
 * ErrorHelper.ShowCER. SendCERWithNoUI submits it directly, with no log and no dialog.
 */
using Sytatra.Services;
using Sytatra.Services.WinForms;
using System;
using System.Reflection;
using System.Text;

namespace ClarityClient.Helpers
{
    static class CERHelper
    {
        internal static void ShowCER(string additionalInfo, Exception ex)
        {
            if (ex is AggregateException)
            {
                var agEx = ex as AggregateException;
                var cer = new CustomerErrorReport(agEx, Assembly.GetExecutingAssembly());

                var sb = new StringBuilder();
                sb.AppendLine(additionalInfo);

                // Each inner exception is appended as "TypeName: Message" after the caller's text,
                // so the report names causes that the aggregate's own message hides.
                foreach (var e in agEx.InnerExceptions)
                {
                    sb.Append($"{e.GetType().Name}: {e.Message}");
                }

                cer.AdditionalInfo = sb.ToString();

                ExternalApp.Log($"Reporting SpaceProgramming CER Dialog: {cer.AdditionalInfo} Exception: {ex.GetType().Name}: {ex.Message}");
                ErrorHelper.ShowCER(cer);
            }
            else
            {
                var ceR = new CustomerErrorReport(ex, Assembly.GetExecutingAssembly());
                ceR.AdditionalInfo = additionalInfo;

                ExternalApp.Log($"Reporting ClarityClient CER Dialog: {ceR.AdditionalInfo} Exception: {ex.GetType().Name}: {ex.Message}");
                ErrorHelper.ShowCER(ceR);
            }


        }

        /// <summary>
        /// Unlike ShowCER, an AggregateException gets no special handling here; its inner
        /// exceptions are not added to the extra text.
        /// </summary>
        internal static void SendCERWithNoUI(string additionalInfo, Exception ex)
        {
            var cer = new CustomerErrorReport(ex, Assembly.GetExecutingAssembly());
            cer.AdditionalInfo = additionalInfo;
            cer.Submit();
        }
    }
}
