/*
 * Keeps one shared, in-memory catalogue of motors, split into an all-motors list, a rotary list
 * and a linear list, each filled from a JSON web endpoint. Callers get the object through Instance
 * and call Update to refresh; until a refresh succeeds, the lists stay empty. Each entry maps its
 * numeric type code to a MotorTypes value.
 */
using System;
using System.Collections.Generic;
using System.Net;
using MCManager.Models.Enums;
using Newtonsoft.Json;

namespace MCManager.Models
{
    public class MotorDatabase
    {

        private static MotorDatabase instance;

        public List<MotorDatabaseEntry> Motors;
        public List<MotorDatabaseEntry> RotaryMotors;
        public List<MotorDatabaseEntry> LinearMotors;

        /// <summary>
        /// Starting with empty lists lets readers enumerate before any Update without meeting null.
        /// </summary>
        private MotorDatabase()
        {
            Motors = new List<MotorDatabaseEntry>();
            RotaryMotors = new List<MotorDatabaseEntry>();
            LinearMotors = new List<MotorDatabaseEntry>();
        }

        /// <summary>
        /// The first read builds the object, and every later read returns that same one.
        /// </summary>
        public static MotorDatabase Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MotorDatabase();
                }
                return instance;
            }
        }

        /// <summary>
        /// The three lists are downloaded in turn, and each field is replaced as soon as its JSON
        /// parses. If a later request fails, the lists already assigned keep their new data while
        /// the rest keep their old. The exception is swallowed, so the caller gets no sign of
        /// failure.
        /// </summary>
        public void Update()
        {
            using (var client = new WebClient()) //WebClient class inherits IDisposable
            {
                try
                {
                    var json = client.DownloadString("https://db.motor-catalog.example/api/motors");
                    Motors = JsonConvert.DeserializeObject<List<MotorDatabaseEntry>>(json.ToString());
                    json = client.DownloadString("https://db.motor-catalog.example/api/motors/rotary");
                    RotaryMotors = JsonConvert.DeserializeObject<List<MotorDatabaseEntry>>(json.ToString());
                    json = client.DownloadString("https://db.motor-catalog.example/api/motors/linear");
                    LinearMotors = JsonConvert.DeserializeObject<List<MotorDatabaseEntry>>(json.ToString());
                }
                catch
                (Exception)
                {

                }

            }
        }

        /// <summary>
        /// Property names match the JSON keys, so Json.NET binds them by name.
        /// </summary>
        public class MotorDatabaseEntry
        {
            public string id { get; set; }
            public string name { get; set; }
            public string manufacturer { get; set; }
            public string reference { get; set; }
            public string serie { get; set; }
            public int motor_type_id { get; set; }
            public ushort pair_poles { get; set; }
            public Double? pole_pitch { get; set; }
            public Double? peak_current { get; set; }
            public Double cont_current { get; set; }
            public Double? peak_time { get; set; }
            public Double torque_constant { get; set; }
            public Double? max_speed { get; set; }
            public string image { get; set; }

            /// <summary>
            /// Codes 1 to 8 map one to one. Any other code, such as 0 or 9, falls back to
            /// RotaryBrushedDC, the same result as code 4.
            /// </summary>
            public MotorTypes MotorType
            {
                get
                {
                    switch (motor_type_id)
                    {
                        case 1: return MotorTypes.RotaryBrushlessAC;
                        case 2: return MotorTypes.SquirrelCageInduction;
                        case 3: return MotorTypes.Stepper;
                        case 4: return MotorTypes.RotaryBrushedDC;
                        case 5: return MotorTypes.RotaryVoiceCoil;
                        case 6: return MotorTypes.LinearBrushlessAC;
                        case 7: return MotorTypes.LinearVoiceCoil;
                        case 8: return MotorTypes.LinearBrushedDC;
                        default: return MotorTypes.RotaryBrushedDC;
                    }
                }
            }

        }

    }
}
