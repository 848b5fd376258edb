// Stand-in for the drive tests of MCLIB_NET, the drive vendor's communication library (power
// supply check, identification, polarity and calibration tests, auto-tuning). No motor is moved: a
// test runs to its end at once, reporting the generic preparing and running statuses and a
// closing message, and proposes the objects in ProposedObjects, which stays empty unless set.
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

        public List<tProposedObjectManaged> ProposedObjects { get; set; } = new List<tProposedObjectManaged>();
        public uint EmergencyError { get; private set; }

        public void Run()
        {
            Node.CheckOpen();
            _status?.Invoke(TEST_STATUS_PREPARING);
            _status?.Invoke(TEST_STATUS_RUNNING);
            Measure();
            _message?.Invoke(GetType().Name + " finished.");
        }

        protected virtual void Measure() { }
        public void Stop() { }
        public bool CanTestRun() => Node.Channel != null && Node.Channel.IsOpen;
        public void AttachTestMessageEventHandler(ITest.TestMessageEventHandlerDelegate handler) => _message += handler;
        public void AttachTestStatusEventHandler(ITest.TestStatusEventHandlerDelegate handler) => _status += handler;

        internal static T InRange<T>(T value, T min, T max) where T : IComparable<T>
            => value.CompareTo(min) < 0 ? throw MCLIB_NET.Error(MCLIB_NET.MCLIB_VALUE_LESS_THAN_MINIMUM)
             : value.CompareTo(max) > 0 ? throw MCLIB_NET.Error(MCLIB_NET.MCLIB_VALUE_HIGHER_THAN_MAXIMUM) : value;
    }

    public class PowerSupplyCheckTest : ObjectsTest { }

    public class ElectricalVerificationTest : ObjectsTest { }

    public class OnlineIdentificationMultisinusTest : ObjectsTest
    {
        bool _repeat;
        public EMultisinusTestTypeManaged TestType { get; set; }
        public void RepeatExecutionTest(bool repeat) => _repeat = repeat;
    }

    public class VelocityTuningTest : ObjectsTest
    {
        public EVelocityTuningTestTypeManaged TestType { get; set; }
    }

    public class PositionAutoTuningTest : ObjectsTest
    {
        public EPositionAutoTuningTestTypeManaged TestType { get; set; }
    }

    public class SystemPolarityCheckTest : ObjectsTest
    {
        bool _velocity, _torque;
        public void SetControlVariable(bool velocity, bool torque) { _velocity = velocity; _torque = torque; }
    }

    public class CalibrateReferenceSensorTest : ObjectsTest
    {
        public short TargetTorque { get; set; }
    }

    /// <summary>Finds the pair poles the motor has, i.e. those set in 0x2301.</summary>
    public class FeedbackPolarityTest : ObjectsTest
    {
        public short TargetTorque { get; set; }
        public EFeedbacksManaged Feedback { get; private set; }
        public byte PairPoles { get; private set; }
        public void SetFeedback(EFeedbacksManaged feedback) => Feedback = feedback;
        protected override void Measure() => PairPoles = Node.Read<byte>(0x2301, 0);
    }

    /// <summary>A test with a duration (ms) and a share of the rated voltage (%).</summary>
    public abstract class TimedTest : ObjectsTest
    {
        uint _duration = 5000;
        byte _ratedVoltagePercentage;
        public uint GetTestDuration() => _duration;
        public void SetTestDuration(uint duration) => _duration = duration;
        public void SetRatedVoltagePercentageUsed(byte percentage) => _ratedVoltagePercentage = percentage;
    }

    public class EncoderPolarityTest : TimedTest { }

    public class DigitalHallsTest : TimedTest { }

    /// <summary>Current in per mille of the rated current, duration in ms, tolerance in %; out-of-range values are refused.</summary>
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
    }
}
