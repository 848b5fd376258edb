/*
 * Keeps one shared store of drive, firmware, XDD and software information fetched as JSON from a
 * web API and parsed with Json.NET. Update loads the drive catalogue and writes it to a local
 * file, which is read back when the download fails, and FindByProdIdAndHWVariant searches that
 * catalogue. Firmware checks for MCOnlineInfo objects go through a queue:
 * getLastFirmwareVersionAsync adds an item, and a background worker started by the first Instance
 * access takes items off one at a time, downloads the matching firmware entry and sets
 * LatestUpdateAvailable on the UI dispatcher. The other fetch methods block the caller and either
 * store their result in public fields or return it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MCManager.Models
{
    public class DriveInformationDatabase
    {
        #region Private Attributes

        /// <summary>
        /// Created on the first read of Instance, and creating it also starts the background
        /// worker.
        /// </summary>
        private static DriveInformationDatabase instance = null;

        private BackgroundWorker _workerCheckFWVersion;
        /// <summary>
        /// Shared between the worker thread and every caller of getLastFirmwareVersionAsync, so
        /// each access goes through a lock on the queue itself.
        /// </summary>
        private Queue<MCOnlineInfo> _queueDrivesToCheck;

        #endregion


        #region Public Properties

        /// <summary>
        /// Public fields, not properties. Update and the get methods assign new objects to them on
        /// success and keep the previous object on any failure, so a reference taken before a
        /// refresh still holds the old data.
        /// </summary>
        public List<DriveInformationEntry> Drives = new List<DriveInformationEntry>();
        public FirmwareInformationEntry LastCANFirmware = new FirmwareInformationEntry();
        public FirmwareInformationEntry LastECATFirmware = new FirmwareInformationEntry();
        public XddInformationEntry Xdd = new XddInformationEntry();

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Starts the worker at once, which is why the queue and handler must be set up before
        /// RunWorkerAsync. The worker then runs until cancellation is requested.
        /// </summary>
        private DriveInformationDatabase()
        {
            _queueDrivesToCheck = new Queue<MCOnlineInfo>();
            _workerCheckFWVersion = new BackgroundWorker();
            _workerCheckFWVersion.WorkerSupportsCancellation = true;
            _workerCheckFWVersion.DoWork += WorkerCheckFWVersionDoWork;
            _workerCheckFWVersion.RunWorkerAsync();
        }

        private void WorkerCheckFWVersionDoWork(object sender, DoWorkEventArgs e)
        {
            WebClient WC = new WebClient();

            // Each pass takes at most one item under the lock and makes the network call after
            // releasing it, so enqueuing is not held up by a slow download.
            while (!_workerCheckFWVersion.CancellationPending)
            {
                MCOnlineInfo onlineInfo = null;
                bool dequeued = false;
                lock (_queueDrivesToCheck)
                {
                    if (_queueDrivesToCheck.Count > 0)
                    {
                        onlineInfo = _queueDrivesToCheck.Dequeue();
                        dequeued = true;
                    }
                }
                if (dequeued)
                {
                    try
                    {
                        String Json;
                        // Exact, case-sensitive match. Any other value, null included, takes the
                        // CANopen path.
                        if (onlineInfo.SupportedCommunicationInterface == "EtherCAT")
                        {
                            Json = WC.DownloadString("https://db.drivedata.example/api/firmwares/" + onlineInfo.ProductId + "/ECAT");
                        }
                        else
                        {
                            Json = WC.DownloadString("https://db.drivedata.example/api/firmwares/" + onlineInfo.ProductId + "/CANopen");
                        }
                        FirmwareInformationEntry fwInfo = JsonConvert.DeserializeObject<FirmwareInformationEntry>(Json);

                        // Invoke runs the comparison on the application dispatcher's thread and
                        // waits for it, so LatestUpdateAvailable is written only from that thread.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            // Strict comparison: a drive at revision 5 against a server revision
                            // of 7 sets true, while 7 against 7 sets false.
                            if (onlineInfo.RevisionNumber < fwInfo.revision_number)
                                onlineInfo.LatestUpdateAvailable = true;
                            else
                                onlineInfo.LatestUpdateAvailable = false;
                        }));
                    }
                    catch { }
                    // Skips the sleep after an item so a backlog drains back to back; the 100 ms
                    // pause happens only when the queue was empty. Any exception above drops the
                    // item without retry and leaves LatestUpdateAvailable as it was.
                    continue;
                }
                Thread.Sleep(100);
            }
            // Marks the run as cancelled once the loop has ended on a cancellation request.
            e.Cancel = true;
        }
        #endregion Constructor

        #region Public Properties

        public static DriveInformationDatabase Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DriveInformationDatabase();
                }
                return instance;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// This method tries to update the DB from the API, if the API is unavailable
        /// it will use the data previously stored at the configuration folder.
        /// </summary>
        public void Update()
        {
            // On success the response is written to config/drives.json before it is parsed; the
            // path is relative to the process's current directory.
            using (WebClient WC = new WebClient())
            {
                String JsonPath = "config/drives.json";
                try
                {
                    String Json = WC.DownloadString("https://db.drivedata.example/api/drives");
                    File.WriteAllText(JsonPath, Json);
                    Drives = JsonConvert.DeserializeObject<List<DriveInformationEntry>>(Json);
                }
                catch (Exception ex)
                {
                    // Falls back to the cached file. If that also fails, Drives keeps whatever it
                    // held before, which is initially an empty list.
                    try
                    {
                        // In case we cannot connect with the API, use the file data if exists
                        Drives = JsonConvert.DeserializeObject<List<DriveInformationEntry>>(File.ReadAllText(JsonPath));
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first entry whose prod_id equals ProdID and whose four id
        /// strings, joined in power, communications, connectors, extra order, equal HWVariant. An
        /// entry that throws during the test is skipped.
        /// </summary>
        public DriveInformationEntry FindByProdIdAndHWVariant(UInt32 ProdID, string HWVariant)
        {
            foreach (DriveInformationEntry Entry in this.Drives)
            {
                try
                {
                    // The ids are joined without separators, so "A"+"B"+"C"+"D" matches "ABCD" and
                    // so would "AB"+""+"C"+"D". Null ids join as empty strings.
                    if (Entry.prod_id == ProdID && (Entry.power_id + Entry.communications_id + Entry.connectors_id + Entry.extra_id).Equals(HWVariant))
                    {
                        return Entry;
                    }
                }
                catch (Exception ex)
                {
                    // One of the entries is badly constructed and cannot be compared.
                }
            }
            // No match, including an empty Drives list, throws a plain Exception instead of
            // returning null, so callers must catch it.
            throw new Exception("Drive not found");
        }

        /// <summary>
        /// Returns at once, and the result appears later in onlineInfo.LatestUpdateAvailable.
        /// Queuing the same object twice checks it twice.
        /// </summary>
        public void getLastFirmwareVersionAsync(MCOnlineInfo onlineInfo)
        {
            lock (_queueDrivesToCheck)
            {
                _queueDrivesToCheck.Enqueue(onlineInfo);
            }
        }

        /// <summary>
        /// Blocks the caller during the download. LastCANFirmware is replaced on success and left
        /// unchanged on any failure; getLastECATFirmwareVersion does the same for the ECAT path and
        /// LastECATFirmware.
        /// </summary>
        public void getLastCANFirmwareVersion(UInt32 ProductId)
        {
            using (WebClient WC = new WebClient())
            {
                try
                {
                    String Json = WC.DownloadString("https://db.drivedata.example/api/firmwares/" + ProductId + "/CANopen");
                    LastCANFirmware = JsonConvert.DeserializeObject<FirmwareInformationEntry>(Json);
                }
                catch (Exception ex)
                {
                }
            }
        }

        public void getLastECATFirmwareVersion(UInt32 ProductId)
        {
            using (WebClient WC = new WebClient())
            {
                try
                {
                    String Json = WC.DownloadString("https://db.drivedata.example/api/firmwares/" + ProductId + "/ECAT");
                    LastECATFirmware = JsonConvert.DeserializeObject<FirmwareInformationEntry>(Json);
                }
                catch (Exception ex)
                {
                }
            }
        }

        public void getXddByFilename(string filename)
        {
            using (WebClient WC = new WebClient())
            {
                try
                {
                    // The filename is appended to the path as given, without escaping.
                    String Json = WC.DownloadString("https://db.drivedata.example/api/xdds/" + filename);
                    Xdd = JsonConvert.DeserializeObject<XddInformationEntry>(Json);
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Reads the URL from the updates_url config value. Any exception from the config lookup,
        /// the download or the parse ends in a null return.
        /// </summary>
        public SoftwareInformationEntry getLastSoftwareVersion()
        {
            using (WebClient WC = new WebClient())
            {
                try
                {
                    var url = ConfigParametersManager.Instance.GetValue("updates_url").ToString();
                    String Json = WC.DownloadString(url);
                    return JsonConvert.DeserializeObject<SoftwareInformationEntry>(Json);
                }
                catch (Exception ex)
                {
                }
            }
            return null;
        }
        #endregion Public Methods

        /// <summary>
        /// Property names mirror the JSON keys that Json.NET binds to, so renaming one without a
        /// mapping attribute leaves that value unfilled.
        /// </summary>
        public class DriveInformationEntry
        {
            public String part_no { get; set; }
            public String power_desc { get; set; }
            public String power_id { get; set; }
            public String communications_desc { get; set; }
            public String communications_id { get; set; }
            public String connectors_desc { get; set; }
            public String connectors_id { get; set; }
            public String extra_desc { get; set; }
            public String extra_id { get; set; }
            public UInt32 prod_id { get; set; }
            public byte allow_fw_update { get; set; }
            public String documentation_url { get; set; }
            public String documentation_name { get; set; }
        }

        public class FirmwareInformationEntry
        {
            public uint id { get; set; }
            public string chip { get; set; }
            public uint revision_number { get; set; }
            public string variant { get; set; }
            public string name { get; set; }
        }

        public class SoftwareInformationEntry
        {
            public uint id { get; set; }
            public string name { get; set; }
            public string version { get; set; }
        }

        public class XddInformationEntry
        {
            public uint id { get; set; }
            public string filename { get; set; }
        }

    }
}
