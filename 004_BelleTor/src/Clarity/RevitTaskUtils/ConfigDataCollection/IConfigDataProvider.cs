/*
 * Declares a source that returns a list of configuration data models.
 */
using Clarity.RevitTaskUtils.ConfigDataCollection.Models;
using System.Collections.Generic;

namespace Clarity.RevitTaskUtils.ConfigDataCollection
{
    internal interface IConfigDataProvider {
        IList<ConfigDataModel> Get();
    }
}
