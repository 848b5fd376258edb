// Stand-in for the monitoring (the drive's scope) of MCLIB_NET, the drive vendor's communication
// library. RunAsync goes through the capture states on a background task, samples each enabled
// mapped register from the node's object dictionary over Duration, and ends in Idle.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MCLIB_NET
{
    public struct Address
    {
        public uint index;
        public byte subIndex;
    }

    public struct Register
    {
        public Address address;
        public EDataSizeManaged dataSize;
    }

    public class Monitoring
    {
        const int SamplesPerCapture = 100;
        readonly Node _node;
        readonly Dictionary<byte, Register> _entries = new Dictionary<byte, Register>();
        readonly HashSet<byte> _disabled = new HashSet<byte>();
        List<double> _times = new List<double>();
        Dictionary<byte, List<int>> _samples = new Dictionary<byte, List<int>>();
        volatile EMonitoringStateManaged _state = EMonitoringStateManaged.Idle;
        volatile bool _stopRequested;

        internal Monitoring(Node node) => _node = node;

        public EMonitoringStateManaged State => _state;
        public double Duration { get; set; }
        public int TriggerDelay { get; set; }

        public void Init() { Stop(); _entries.Clear(); _disabled.Clear(); }
        public void MapRegisterToEntry(byte entry, Register register) => _entries[entry] = register;
        public void UnmapRegisterFromEntry(byte entry) => _entries.Remove(entry);
        public void SetEnableForEntry(byte entry, bool enable) { if (enable) _disabled.Remove(entry); else _disabled.Add(entry); }

        public void RunAsync()
        {
            _node.CheckOpen();
            if (_entries.Count == 0) throw MCLIB_NET.Error(MCLIB_NET.MONITORING_NO_ENTRIES);
            _stopRequested = false;
            _state = EMonitoringStateManaged.Preparing;
            var entries = _entries.Where(e => !_disabled.Contains(e.Key)).ToList();
            double duration = Duration;
            Task.Run(() =>
            {
                To(EMonitoringStateManaged.WaitingForTrigger);
                To(EMonitoringStateManaged.FillingEntries);
                var times = Enumerable.Range(0, SamplesPerCapture).Select(i => duration * i / SamplesPerCapture).ToList();
                var samples = entries.ToDictionary(e => e.Key, e => times.Select(t => (int)_node.Raw(e.Value.address.index, e.Value.address.subIndex)).ToList());
                To(EMonitoringStateManaged.CollectingData);
                if (!_stopRequested) { _times = times; _samples = samples; }
                _state = EMonitoringStateManaged.Idle;
            });
        }

        void To(EMonitoringStateManaged state) { if (!_stopRequested) _state = state; }

        public void Stop() { _stopRequested = true; _state = EMonitoringStateManaged.Idle; }
        public List<double> GetTimeValues() => _times.ToList();
        public List<int> GetSamplesForEntry(byte entry) => _samples.TryGetValue(entry, out List<int> s) ? s.ToList() : new List<int>();
    }
}
