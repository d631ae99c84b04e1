using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SymeFen.Core.Resources
{
    /// <summary>
    /// The texts of the view models: per view model (by class name) and a common one, each with a page title,
    /// strings by key and messages (title and text) by id. Read from the embedded ViewModelResources.json.
    /// </summary>
    public class ResourceTable
    {
        public const string COMMON = "Common";

        static Dictionary<string, ResourceTable> _Tables;

        public string Title { get; set; }
        public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        public Dictionary<int, string[]> Messages { get; set; } = new Dictionary<int, string[]>();

        public static ResourceTable Get(string name)
        {
            if (_Tables == null)
            {
                using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ViewModelResources.json")))
                {
                    _Tables = JsonConvert.DeserializeObject<Dictionary<string, ResourceTable>>(reader.ReadToEnd());
                }
            }
            ResourceTable table;
            return _Tables.TryGetValue(name, out table) ? table : new ResourceTable();
        }
    }

    /// <summary>
    /// A message of a resource table: its title and text
    /// </summary>
    public class ResourceMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
