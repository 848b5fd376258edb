/*
 * Each test builds its input by hand, either a point collection, a register object or a list of
 * multi-points, and pushes it through one private or static rule via reflection. It then asserts
 * on the state the rule leaves behind. The tests share no state.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using MCManager.Models;
using MCTools.Models;
using MCTools.ViewModels;
using Telerik.Windows.Data;
using Xunit;

namespace MotionLab.Tests
{
    // 006 MCTools. The view models hold a MotionController, which Mono cannot initialise, so their
    // private rules are reached through reflection on objects made without their constructors (the
    // sensorless scope's conversion is otherwise reached only from its sampling loop, which needs the
    // WPF dispatcher). Not run here: the paths that read or write the drive (torque PI conversion,
    // multi-point save/load) and the classes with WPF-typed fields (add-channel merge, the chart
    // utilities' nearest-sample rule).
    public class MCToolsTests
    {
        /// <summary>
        /// Finds the method by name at any visibility, static or instance. For a static method the
        /// target is ignored. GetMethod with a name alone throws if the name is overloaded, so this
        /// only reaches methods with one signature.
        /// </summary>
        private static object Call(Type type, string method, object target, params object[] args) =>
            type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance).Invoke(target, args);

        [Fact]
        public void ScopeKeepsOnlyTheTimeWindowAndTheEndsOfAFlatRun()
        {
            var points = new RadObservableCollection<ScopeChartPoint>();
            decimal?[] values = { 1, 5, 5, 5, 7, 8 };
            // Each point's time is its index, and the third argument is the window start, trailing
            // the newest time by 3 and clamped at 0; for the last point, i = 5 gives a start of 2.
            for (int i = 0; i < values.Length; i++)
                MCTools.Models.Scope.ScopeModel.AddPoint(points, new ScopeChartPoint(values[i], i), Math.Max(i - 3.0, 0));

            // Times 0 and 1 fell out of the window 2..5; of the run 5, 5, 5 the middle one was dropped.
            Assert.Equal(new double[] { 3, 4, 5 }, points.Select(p => p.Time));
            Assert.Equal(new decimal?[] { 5, 7, 8 }, points.Select(p => p.Value));
        }

        [Fact]
        public void RegularRegisterValueIsParsedByItsTypeAndTheBaseOfItsText()
        {
            Type model = typeof(MCTools.Models.Sensorless.SensorlessScopeModel);
            object scope = FormatterServices.GetUninitializedObject(model);
            // Value and SyncValue both get the text, because an object with only Value set
            // converts to null, as the last assertion shows.
            Func<DataTypeValue, string, object> convert = (type, text) =>
                Call(model, "ConvertValueToDecimal", scope, new MCObject { DataType = type, Value = text, SyncValue = text }, RegisterType.Regular);

            // The same 16-bit pattern 0xFFFF reads as -1 when signed and as 65535 when unsigned,
            // so the data type decides the sign.
            Assert.Equal(-1m, convert(DataTypeValue.Int16, "0xFFFF"));
            Assert.Equal(65535m, convert(DataTypeValue.UInt16, "0xFFFF"));
            Assert.Equal(-1234m, convert(DataTypeValue.Int32, "-1234"));
            // A non-numeric data type gives null rather than an exception.
            Assert.Null(convert(DataTypeValue.String, "abc"));
            Assert.Null(Call(model, "ConvertValueToDecimal", scope, new MCObject { DataType = DataTypeValue.Int16, Value = "1" }, RegisterType.Regular));
        }

        [Fact]
        public void MultiPointsWithAPositionMoveAheadAndOnlyTheFirstEmptyOneCanCapture()
        {
            var viewModel = (MultiPointViewModel)FormatterServices.GetUninitializedObject(typeof(MultiPointViewModel));
            var list = new RadObservableCollection<MultiPoint>();
            // The constructor never ran, so nothing subscribed the view model to its points; this
            // binds its private change handler so that position edits run the reorder rule.
            var handler = (System.ComponentModel.PropertyChangedEventHandler)Delegate.CreateDelegate(typeof(System.ComponentModel.PropertyChangedEventHandler), viewModel,
                typeof(MultiPointViewModel).GetMethod("multiPoint_PropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance));
            for (int i = 0; i < 4; i++)
            {
                // Identity conversions in both directions, so positions compare unchanged.
                var point = new MultiPoint(null, native => native, user => user);
                point.PropertyChanged += handler;
                list.Add(point);
            }
            // The handler works on this list, so it is set before any position changes.
            typeof(MultiPointViewModel).GetField("_multiPointList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(viewModel, list);
            MultiPoint first = list[0], second = list[1];

            first.Position = 100;
            second.Position = 300;
            // Clearing the first point's position moves the second point to the front, with the
            // empty points after it.
            first.Position = null;

            Assert.Equal(new double?[] { 300, null, null, null }, list.Select(p => p.Position));
            Assert.Same(second, list[0]);
            // Points holding a position can capture, and so can the first empty one; later empty
            // points cannot.
            Assert.Equal(new[] { true, true, false, false }, list.Select(p => p.CanCapturePosition));
        }

        [Fact]
        public void LoadingAFileWithNoPointsLeavesNoOldTarget()
        {
            var viewModel = (MultiPointViewModel)FormatterServices.GetUninitializedObject(typeof(MultiPointViewModel));
            // The point holding 100 is the old target the loaded text must clear.
            var list = new RadObservableCollection<MultiPoint> { new MultiPoint(100, native => native, user => user), new MultiPoint(null, native => native, user => user) };
            typeof(MultiPointViewModel).GetField("_multiPointList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(viewModel, list);

            // The text is read line by line from the stream the way a saved file would be.
            using (var reader = new System.IO.StreamReader(new System.IO.MemoryStream(System.Text.Encoding.ASCII.GetBytes("False\nFalse\n0\n0\n"))))
                viewModel.LoadConfiguration(reader);

            Assert.Equal(new double?[] { null, null }, list.Select(p => p.Position));
        }
    }
}
