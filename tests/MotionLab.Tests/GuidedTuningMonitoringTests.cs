using GuidedTuning.Models;
using MCLIB_NET;
using MCManager.Models;
using Xunit;

namespace MotionLab.Tests
{
    public class GuidedTuningMonitoringTests
    {
        // The drive's monitoring samples each mapped register with the size of its data type:
        // the same width and sign, text as a visible string, any other type unknown.
        [Theory]
        [InlineData(DataTypeValue.UInt16, EDataSizeManaged.Uint16)]
        [InlineData(DataTypeValue.Int32, EDataSizeManaged.Int32)]
        [InlineData(DataTypeValue.String, EDataSizeManaged.VisibleString)]
        [InlineData(DataTypeValue.Float, EDataSizeManaged.Unknown)]
        public void MonitoringEntryTakesTheRegistersDataSize(DataTypeValue dataType, EDataSizeManaged expected)
        {
            Assert.Equal(expected, TuningMonitoringModel.GetDataSizeManagedFromDataType(dataType));
        }
    }
}
