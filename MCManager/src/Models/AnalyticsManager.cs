/*
 * Collects a few facts about the machine and the running program, packs them with an event name
 * into form fields, and queues them for a background worker that posts them over HTTP. The private
 * constructor creates the queue and starts the worker, so the first read of Instance also starts
 * the sending loop. Both send methods enqueue under a lock on the queue, and the worker dequeues
 * under the same lock. The worker posts each event once and drops it whether the post succeeds or
 * fails.
 */
using System;
using System.Net;
using System.Security.Principal; 
using System.Reflection;
using System.Management;
using Microsoft.Win32;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Net.NetworkInformation;

namespace MCManager.Models
{
    public class AnalyticsManager
    {
        private static AnalyticsManager instance;
        /// <summary>
        /// One pending request: the address it goes to and the form fields posted there.
        /// </summary>
        private struct AnalyticsEvent
        {
            public string Url; // Request url
            public NameValueCollection Values; // Event values
        }

        /// <summary>
        /// Shared between the callers of the send methods and the worker thread; every Enqueue and
        /// Dequeue happens inside a lock on this object.
        /// </summary>
        private Queue<AnalyticsEvent> _eventsWaitingQueue;

        private BackgroundWorker _enqueueWorker;

        private AnalyticsManager()
        {
            // Hide constructor
            _eventsWaitingQueue = new Queue<AnalyticsEvent>();
            // The worker starts as soon as the instance exists and loops until cancellation is
            // requested.
            _enqueueWorker = new BackgroundWorker();
            _enqueueWorker.DoWork += OnEnqueueWorkerDoWork;
            _enqueueWorker.WorkerSupportsCancellation = true;
            _enqueueWorker.RunWorkerAsync();
           
        }

        private void OnEnqueueWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // One WebClient is reused for every post, so requests go out one at a time in queue
            // order.
            WebClient wc = new WebClient();
            while (true)
            {
                // Checked once per pass, so a cancel takes effect after the current upload or the
                // current 100 ms sleep.
                if (_enqueueWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                //Check if exist elements in the queue
                if (_eventsWaitingQueue.Count >= 1)
                {
                    try
                    {
                        AnalyticsEvent actualEvent;
                        lock (_eventsWaitingQueue) actualEvent = _eventsWaitingQueue.Dequeue();
                        // Blocks until the server answers; the response is discarded.
                        wc.UploadValues(new Uri(actualEvent.Url), "POST", actualEvent.Values);
                        // Skipping the sleep lets a backlog drain without pauses; the catch does
                        // the same, so a failed event is lost rather than retried.
                        continue;
                    }
                    catch (Exception)
                    {
                        //Exception while sending DeviceAnalyticsInformation
                        //Nothing is done because DeviceAnalytics info is ignored
                        continue;
                    }
                }
                
                // With an empty queue the worker wakes ten times a second to look again.
                Thread.Sleep(100);
            }            
        }

        public static AnalyticsManager Instance
        {
            get
            {
                // Created on first access; creating it also starts the background worker.
                if (instance == null)
                {
                    instance = new AnalyticsManager();
                }

                return instance;
            }
        }


        //Queue an event to be sent, the response is discarded
        public void SendEvent(string eventName)
        {
            try
            {
                // Variables
                string swEnvironment = "";
                swEnvironment = "production";
                string SysVersion = "";
                String HKLM_W32 = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
                String CSD_W32 =  HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
                // For example, ProductName "Windows 7 Professional" with CSDVersion "Service Pack
                // 1" gives "Microsoft Windows 7 Professional Service Pack 1"; a name already
                // starting with "Microsoft" gets no prefix, and an empty CSDVersion adds no
                // trailing space.
                if (HKLM_W32 != "") { SysVersion = (HKLM_W32.StartsWith("Microsoft") ? "" : "Microsoft ") + HKLM_W32 + (CSD_W32 != "" ? " " + CSD_W32 : ""); }
                // Reached only when ProductName was missing, empty or unreadable, since
                // HKLM_GetString returns "" in those cases.
                if (SysVersion == "") { SysVersion = "OS Version Not Found!"; }

                AnalyticsEvent analyticsEvent = new AnalyticsEvent();
                analyticsEvent.Url = "https://db.analytics.example/api/analytics";
                // GetEntryAssembly can return null in some hosts, making sw_version throw; the
                // catch below then swallows it and no event is queued.
                analyticsEvent.Values = new NameValueCollection
                {
                        { "event_name", eventName},
                        { "sw_version", Assembly.GetEntryAssembly().GetName().Version.ToString() },
                        { "sw_environment", swEnvironment},
                        { "sys_version", SysVersion },
                        { "sys_architecture", Environment.Is64BitOperatingSystem ? "64" : "32" },
                        { "sys_username", Environment.UserName }
                        
                };

                //queue request
                lock (_eventsWaitingQueue) _eventsWaitingQueue.Enqueue(analyticsEvent);

            }
            catch (Exception)
            {
                //Just ignore
            }
        }

        //Queue an event with detail to be sent, the response is discarded
        public void SendEventWithDetail(string eventName, string eventDetail)
        {
            try
            {
                // Variables
                string swEnvironment = "";
                swEnvironment = "production";
                string SysVersion = "";
                String HKLM_W32 = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
                String CSD_W32 = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
                if (HKLM_W32 != "") { SysVersion = (HKLM_W32.StartsWith("Microsoft") ? "" : "Microsoft ") + HKLM_W32 + (CSD_W32 != "" ? " " + CSD_W32 : ""); }
                if (SysVersion == "") { SysVersion = "OS Version Not Found!"; }

                AnalyticsEvent analyticsEvent = new AnalyticsEvent();
                analyticsEvent.Url = "https://db.analytics.example/api/analytics";
                // Builds the same fields as SendEvent, with event_detail added after event_name.
                analyticsEvent.Values = new NameValueCollection
                {
                        { "event_name", eventName},
                        { "event_detail", eventDetail},
                        { "sw_version", Assembly.GetEntryAssembly().GetName().Version.ToString() },
                        { "sw_environment", swEnvironment},
                        { "sys_version", SysVersion },
                        { "sys_architecture", Environment.Is64BitOperatingSystem ? "64" : "32" },
                        { "sys_username", Environment.UserName }

                };

                //queue request
                lock (_eventsWaitingQueue) _eventsWaitingQueue.Enqueue(analyticsEvent);

            }
            catch (Exception)
            {
                //Just ignore
            }
        }



        /// <summary>
        /// Reads a string value under HKEY_LOCAL_MACHINE and returns an empty string when the key
        /// or value is missing or anything throws; a value that is not a string fails the cast and
        /// so also ends as an empty string.
        /// </summary>
        public String HKLM_GetString(String path, String key)
        {
            try
            {
                // OpenSubKey returns null when the path does not exist, which the next line turns
                // into "".
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(path);
                if (rk == null) return "";
                return (String)rk.GetValue(key) ?? "";
            }
            catch { return ""; }
        }
    }

   
}
