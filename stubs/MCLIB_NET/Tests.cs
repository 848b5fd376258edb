// Stand-in for the drive tests of MCLIB_NET, the drive vendor's communication library (power
// supply check, identification, polarity and calibration tests, auto-tuning). No motor is moved: a
// test runs to its end at once, reporting the preparing and running statuses its callers know and a
// closing message, and proposes in ProposedObjects the objects it would set, computed with plain
// formulas from its inputs and the node's objects. An input it needs at zero fails it with the
// library's error.
using System;
using System.Collections.Generic;

namespace MCLIB_NET
{
    public interface ITest
    {
        delegate void TestMessageEventHandlerDelegate(string message);
        delegate void TestStatusEventHandlerDelegate(uint status);

        void Run();
        void Stop();
        bool CanTestRun();
        void AttachTestMessageEventHandler(TestMessageEventHandlerDelegate handler);
        void AttachTestStatusEventHandler(TestStatusEventHandlerDelegate handler);
    }

    public interface IObjectsTest : ITest
    {
        List<tProposedObjectManaged> ProposedObjects { get; }
        uint EmergencyError { get; }
    }

    public struct tProposedObjectManaged
    {
        public uint u32ObjectIndex;
        public byte u8ObjectSubindex;
        public long i64ObjectValue;
    }

    public abstract class ObjectsTest : IObjectsTest
    {
        // Generic test statuses, as the program's TestItemViewModel knows them.
        const uint TEST_STATUS_PREPARING = 0x10000001, TEST_STATUS_RUNNING = 0x10000002;
        ITest.TestMessageEventHandlerDelegate _message;
        ITest.TestStatusEventHandlerDelegate _status;
        internal Node Node;

        /// <summary>The proposals of the last run; a run that fails leaves none.</summary>
        public List<tProposedObjectManaged> ProposedObjects { get; } = new List<tProposedObjectManaged>();
        public uint EmergencyError { get; private set; }

        public void Run()
        {
            Node.CheckOpen();
            ProposedObjects.Clear();
            _status?.Invoke(TEST_STATUS_PREPARING);
            _status?.Invoke(RunningStatus);
            Measure();
            _message?.Invoke(GetType().Name + " finished.");
        }

        protected virtual uint RunningStatus => TEST_STATUS_RUNNING;
        protected virtual void Measure() { }
        public void Stop() { }
        public bool CanTestRun() => Node.Channel != null && Node.Channel.IsOpen;
        public void AttachTestMessageEventHandler(ITest.TestMessageEventHandlerDelegate handler) => _message += handler;
        public void AttachTestStatusEventHandler(ITest.TestStatusEventHandlerDelegate handler) => _status += handler;

        internal static T InRange<T>(T value, T min, T max) where T : IComparable<T>
            => value.CompareTo(min) < 0 ? throw MCLIB_NET.Error(MCLIB_NET.MCLIB_VALUE_LESS_THAN_MINIMUM)
             : value.CompareTo(max) > 0 ? throw MCLIB_NET.Error(MCLIB_NET.MCLIB_VALUE_HIGHER_THAN_MAXIMUM) : value;

        /// <summary>An input the test needs: zero fails it with the library's error.</summary>
        internal static long Needed(long value) => value != 0 ? value : throw MCLIB_NET.Error(MCLIB_NET.MCLIB_VALUE_LESS_THAN_MINIMUM);

        protected void Propose(uint index, byte subIndex, long value)
            => ProposedObjects.Add(new tProposedObjectManaged { u32ObjectIndex = index, u8ObjectSubindex = subIndex, i64ObjectValue = value });

        /// <summary>The virtual drive's sensors count the way they are set, so their objects are proposed as they are.</summary>
        protected void ProposeAsSet(uint index, byte subIndex) => Propose(index, subIndex, Node.Raw(index, subIndex));

        /// <summary>A loop frequency of the drive in Hz (0x2FF0/subIndex); 0 is unset and, as the program takes it, the default.</summary>
        protected double LoopFrequency(byte subIndex, double unset)
        {
            long frequency = Node.Raw(0x2FF0, subIndex);
            return frequency != 0 ? frequency : unset;
        }

        /// <summary>The desired bandwidth (Hz), or the test's default when it is 0.</summary>
        protected static double Bandwidth(double desired, double unset) => desired != 0 ? desired : unset;

        /// <summary>
        /// A PI for the bandwidth (Hz) of a loop run at the frequency (Hz), at the index's sub-indexes 1
        /// and 2: Kp = 2π·bandwidth, Ki = Kp·2π·bandwidth/4 per loop period.
        /// </summary>
        protected void ProposePI(uint index, double bandwidth, double frequency)
        {
            double proportional = 2 * Math.PI * bandwidth;
            Propose(index, 1, (long)Math.Round(proportional));
            Propose(index, 2, (long)Math.Round(proportional * proportional / 4 / frequency));
        }

        /// <summary>
        /// The rotor's electrical angle in 1/65536 of a turn, from the actual position (0x6064), the
        /// pole pairs (0x2301) and the encoder increments per motor revolution (0x608F/1 over 0x608F/2).
        /// </summary>
        protected long RotorAngle()
        {
            long pairPoles = Needed(Node.Raw(0x2301, 0)), increments = Needed(Node.Raw(0x608F, 1)), revolutions = Needed(Node.Raw(0x608F, 2));
            long electrical = (int)Node.Raw(0x6064, 0) * pairPoles * revolutions % increments;
            return (electrical + increments) % increments * 65536 / increments;
        }
    }

    public class PowerSupplyCheckTest : ObjectsTest { }

    public class ElectricalVerificationTest : ObjectsTest { }

    /// <summary>
    /// Identifies the motor's electrical plant, its resistance (0x2701/1, mΩ) and inductance (0x2701/2,
    /// 0.01 mH), and proposes the current loop PI for the desired bandwidth (Hz; when 0, a tenth of the
    /// current loop frequency, 0x2FF0/0x32, 10 kHz when unset): Kp = 2π·bandwidth·L and Ki = 2π·bandwidth·R
    /// per loop period (0x2503/1, /2), in the largest scaling (0x2503/3, gain × 2^scaling) that keeps both in 16 bits.
    /// </summary>
    public class OnlineIdentificationMultisinusTest : ObjectsTest
    {
        bool _repeat;
        public EMultisinusTestTypeManaged TestType { get; set; }
        public double DesiredBandwidth { get; set; }
        public void RepeatExecutionTest(bool repeat) => _repeat = repeat;

        protected override void Measure()
        {
            double resistance = Needed(Node.Raw(0x2701, 1)) / 1e3, inductance = Needed(Node.Raw(0x2701, 2)) / 1e5;
            double frequency = LoopFrequency(0x32, 10000), angularBandwidth = 2 * Math.PI * Bandwidth(DesiredBandwidth, frequency / 10);
            double proportional = angularBandwidth * inductance, integral = angularBandwidth * resistance / frequency;
            int scaling = Math.Max(0, (int)Math.Floor(Math.Log(ushort.MaxValue / Math.Max(proportional, integral), 2)));
            Propose(0x2503, 1, (long)Math.Round(proportional * Math.Pow(2, scaling)));
            Propose(0x2503, 2, (long)Math.Round(integral * Math.Pow(2, scaling)));
            Propose(0x2503, 3, scaling);
        }
    }

    /// <summary>
    /// Proposes the velocity loop PI (0x2501) for the desired bandwidth (Hz; when 0, a tenth of the
    /// velocity loop frequency, 0x2FF0/0x33, 1 kHz when unset).
    /// </summary>
    public class VelocityTuningTest : ObjectsTest
    {
        public EVelocityTuningTestTypeManaged TestType { get; set; }
        public double DesiredBandwidth { get; set; }

        protected override void Measure()
        {
            double frequency = LoopFrequency(0x33, 1000);
            ProposePI(0x2501, Bandwidth(DesiredBandwidth, frequency / 10), frequency);
        }
    }

    /// <summary>Proposes the position loop PI (0x2500) for the desired bandwidth (Hz; when 0, a fifth of the velocity loop's default bandwidth).</summary>
    public class PositionAutoTuningTest : ObjectsTest
    {
        public EPositionAutoTuningTestTypeManaged TestType { get; set; }
        public double DesiredBandwidth { get; set; }

        protected override void Measure()
        {
            double frequency = LoopFrequency(0x33, 1000);
            ProposePI(0x2500, Bandwidth(DesiredBandwidth, frequency / 50), frequency);
        }
    }

    public class SystemPolarityCheckTest : ObjectsTest
    {
        bool _velocity, _torque;
        public void SetControlVariable(bool velocity, bool torque) { _velocity = velocity; _torque = torque; }
    }

    /// <summary>Proposes the initial rotor angle (0x2307/1) the reference sensor reads under the target torque (per mille, not zero).</summary>
    public class CalibrateReferenceSensorTest : ObjectsTest
    {
        public short TargetTorque { get; set; } = 500;

        protected override void Measure()
        {
            Needed(TargetTorque);
            Propose(0x2307, 1, RotorAngle());
        }
    }

    /// <summary>
    /// Checks the polarity of the feedback set under the target torque (per mille, not zero) and
    /// proposes its polarity object: the swap mode (0x2311) of a digital encoder or SinCos, 0x2321/1 of
    /// digital halls, 0x2383 of an SSI encoder. Finds the pair poles the motor has, those set in 0x2301.
    /// </summary>
    public class FeedbackPolarityTest : ObjectsTest
    {
        static readonly Dictionary<EFeedbacksManaged, (uint Index, byte SubIndex)> Polarity = new Dictionary<EFeedbacksManaged, (uint Index, byte SubIndex)>
        {
            [EFeedbacksManaged.DigitalEncoder] = (0x2311, 0), [EFeedbacksManaged.SinCos] = (0x2311, 0),
            [EFeedbacksManaged.DigitalHalls] = (0x2321, 1), [EFeedbacksManaged.SSIAbsoluteEncoder] = (0x2383, 0)
        };

        public short TargetTorque { get; set; } = 500;
        public EFeedbacksManaged Feedback { get; private set; }
        public byte PairPoles { get; private set; }
        public void SetFeedback(EFeedbacksManaged feedback) => Feedback = feedback;

        protected override void Measure()
        {
            Needed(TargetTorque);
            PairPoles = (byte)Node.Raw(0x2301, 0);
            if (Polarity.TryGetValue(Feedback, out var polarity))
                ProposeAsSet(polarity.Index, polarity.SubIndex);
        }
    }

    /// <summary>A test with a duration (ms) and a share of the rated voltage (%), neither zero, that proposes its sensor's objects.</summary>
    public abstract class TimedTest : ObjectsTest
    {
        uint _duration = 5000;
        byte _ratedVoltagePercentage;
        public uint GetTestDuration() => _duration;
        public void SetTestDuration(uint duration) => _duration = duration;
        public void SetRatedVoltagePercentageUsed(byte percentage) => _ratedVoltagePercentage = percentage;

        protected void Measure(params (uint Index, byte SubIndex)[] objects)
        {
            Needed(_duration);
            Needed(_ratedVoltagePercentage);
            foreach (var sensorObject in objects)
                ProposeAsSet(sensorObject.Index, sensorObject.SubIndex);
        }
    }

    /// <summary>Proposes the digital encoder's swap mode (0x2311).</summary>
    public class EncoderPolarityTest : TimedTest
    {
        protected override void Measure() => Measure((0x2311, 0));
    }

    /// <summary>Runs collecting sensor data, the status the digital halls wizard knows; proposes the halls' polarity (0x2321/1) and step offset (0x2321/3).</summary>
    public class DigitalHallsTest : TimedTest
    {
        protected override uint RunningStatus => 0x20000001;
        protected override void Measure() => Measure((0x2321, 1), (0x2321, 3));
    }

    /// <summary>
    /// Current in per mille of the rated current, duration in ms, tolerance in %; out-of-range values
    /// are refused. Proposes the initial rotor angle (0x2307/1) the resolver reads.
    /// </summary>
    public class ResolverCommutationTest : ObjectsTest
    {
        ushort _ratedCurrent = 500;
        uint _duration = 5000;
        byte _tolerance = 10;

        public ushort MinRatedCurrentUsed => 100;
        public ushort MaxRatedCurrentUsed => 1000;
        public uint MinTestDuration => 1000;
        public uint MaxTestDuration => 30000;
        public byte MinTestTolerance => 1;
        public byte MaxTestTolerance => 90;

        public ushort GetRatedCurrentUsed() => _ratedCurrent;
        public void SetRatedCurrentUsed(ushort current) => _ratedCurrent = InRange(current, MinRatedCurrentUsed, MaxRatedCurrentUsed);
        public uint GetTestDuration() => _duration;
        public void SetTestDuration(uint duration) => _duration = InRange(duration, MinTestDuration, MaxTestDuration);
        public byte GetTestTolerance() => _tolerance;
        public void SetTestTolerance(byte tolerance) => _tolerance = InRange(tolerance, MinTestTolerance, MaxTestTolerance);

        protected override void Measure() => Propose(0x2307, 1, RotorAngle());
    }
}
