using MCManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace MCManager.Models
{
    /// <summary>
    /// Class repsonsible for dealing with the Error Messages Database
    /// </summary>
    public class ErrorMessagesDatabase
    {
        /// <summary>
        /// Describe the different types of Error messages that can exist
        /// </summary>
        public enum ErrorMessageType
        {
            None = 0,
            Fault = 1,
            Exception = 2
        }

        /// <summary>
        /// Property names mirror the JSON keys so the serializer can map them without attributes.
        /// </summary>
        public class ErrorMessageEntry
        {
            public ErrorMessageEntry()
            {
            }

            public int id { get; set; }
            public string type { get; set; }
            public string type_value { get; set; }
            public string title { get; set; }
            public string description { get; set; }
            public string filename { get; set; }
            public string link { get; set; }
            public string link_text { get; set; }
            public string drive { get; set; }
        }

        /// <summary>
        /// This object is a singleton, use Instance to refer to it
        /// </summary>
        private static ErrorMessagesDatabase instance;

        /// <summary>
        /// Parsed error messages from database are available ere
        /// </summary>
        public List<ErrorMessageEntry> ErrorMessages;

        /// <summary>
        /// Singleton to access the error messages database
        /// </summary>
        public static ErrorMessagesDatabase Instance
        {
            get
            {

                if (instance == null)
                {
                    instance = new ErrorMessagesDatabase();
                }

                return instance;
            }
        }

        /// <summary>
        /// Only accessed through Instance;
        /// </summary>
        private ErrorMessagesDatabase()
        {
            // Initialize attributes
            this.ErrorMessages = new List<ErrorMessageEntry>();
        }


        /// <summary>
        /// Downloads errormessages.json from the error messages server or uses the local file in case there's no internet connection available
        /// Tries to parse the errormessages.json file into the ErrorMessages variable
        /// </summary>
        public void Update()
        {
            using (var wc = new WebClient())
            {
                // Relative to the working directory. If the config folder is missing, the write
                // throws and the cached-copy path runs.
                string filename = "config/errormessages.json";
                try
                {
                    // Try to access the json files from the server
                    string json = wc.DownloadString("https://db.vendor.example/api/errormessages");

                    // Write the file in local drive
                    System.IO.File.WriteAllText(filename, json);
                    // The cache file is written before parsing, so if this text fails to parse,
                    // the fallback below reads the same text back.
                    this.ErrorMessages = JsonConvert.DeserializeObject<List<ErrorMessageEntry>>(json);
                    return;
                }
                catch (Exception)
                {

                }
                // If this also fails, ErrorMessages keeps whatever it held before, initially an
                // empty list.
                try
                {
                    // No access to the server or error downloading the file, use the local file
                    ErrorMessages = JsonConvert.DeserializeObject<List<ErrorMessageEntry>>(System.IO.File.ReadAllText(filename));
                }
                catch (Exception ex)
                {
                    // No local file or the file is corrupted
                }
            }
        }

        /// <summary>
        /// Based on type and type_value, get an ErrorMessage from the local database, regardless of the drive family
        /// </summary>
        /// <param name="type">ErrorMessageType</param>
        /// <param name="value">The value for that type</param>
        /// <returns></returns>
        public ErrorMessagesDatabase.ErrorMessageEntry FindByTypeAndValue(ErrorMessagesDatabase.ErrorMessageType type, string value)
        {
            // The first match in catalogue order wins, and the drive field is ignored.
            foreach (ErrorMessageEntry entry in ErrorMessages)
            {
                // A parse failure on one entry only skips that entry. With None and a non-numeric
                // value every entry throws here, and the search ends in the not-found exception.
                try {
                    if (type == ErrorMessageType.None)
                    {
                        if (entry.id == Int32.Parse(value))
                        {
                            return entry;
                        }
                    }
                    else if (type == ErrorMessageType.Exception)
                    {
                        // Exact, case-sensitive match on the catalogue's type text.
                        if (entry.type == "exception")
                        {
                            // Parsed numbers are compared rather than strings, so differently
                            // written forms of the same code match. Exceptions are read as 32-bit
                            // and faults as 16-bit.
                            if (DataConverter.getNumericValueU32(entry.type_value) == DataConverter.getNumericValueU32(value))
                            {
                                return entry;
                            }
                        }
                    }
                    else if (type == ErrorMessageType.Fault)
                    {
                        if (entry.type == "fault")
                        {
                            if (DataConverter.getNumericValueU16(entry.type_value) == DataConverter.getNumericValueU16(value))
                            {
                                return entry;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
            // Reached when no entry matches, including when every comparison threw, so callers
            // must catch this rather than test for null.
            throw new Exception("Error message not found");
        }
    }
}
