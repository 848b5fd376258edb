/*
 * Keeps a single shared list of tooltip entries, refreshed by Update from a web service with a
 * local JSON copy as fallback, and looked up by name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace MCManager.Models
{
    public class TooltipsDatabase
    {
        private static TooltipsDatabase instance = null;

        public List<TooltipEntry> Tooltips;

        public class TooltipEntry
        {
            public int id { get; set; }
            public string name { get; set; }
            public string title { get; set; }
            public string description { get; set; }
            public string filename { get; set; }
        }

        private TooltipsDatabase()
        {
            Tooltips = new List<TooltipEntry>();
        }

        public static TooltipsDatabase Instance
        {
            get
            {
                if (instance == null)
                {
                    // The instance is created on first access, and later calls return the same
                    // object.
                    instance = new TooltipsDatabase();
                }
                
                return instance;
            }
        }

        public void Update()
        {
            using (var client = new WebClient())
            {
                string fileName = "config/tooltips.json";

                try
                {
                    string json = client.DownloadString("https://tooltips.example/api/tooltips");
                    // The downloaded text is saved to the relative path before parsing, so a
                    // failed write also sends control to the local-file fallback.
                    File.WriteAllText(fileName, json);

                    Tooltips = JsonConvert.DeserializeObject<List<TooltipEntry>>(json);
                }
                catch (Exception)
                {
                    // Try to read local backup
                    try
                    {
                        // If reading or parsing the local copy also fails, Tooltips keeps whatever
                        // list it held before.
                        Tooltips = JsonConvert.DeserializeObject<List<TooltipEntry>>(File.ReadAllText(fileName));
                    } 
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public TooltipEntry FindTooltipByName(string name)
        {
            TooltipEntry tooltip = null;

            try
            {
                // SingleOrDefault returns null when no entry matches, and throws when several do
                // or when Tooltips is null; the catch turns those cases into null as well.
                tooltip = Tooltips.SingleOrDefault(item => item.name == name);
            }
            catch (Exception)
            {
                tooltip = null;
            }

            return tooltip;
        }

    }
}
