/*
 * One collected configuration entry: category tag, name, and extra text that starts empty, not
 * null.
 */
namespace Clarity.RevitTaskUtils.ConfigDataCollection.Models
{
    internal class ConfigDataModel
    {
        public ConfigDataModel()
        {
            OtherInfo = string.Empty;
        }

        public string Type { get; set; }
        public string Name { get; set; }
        public string OtherInfo { get; set; }
    }
}
