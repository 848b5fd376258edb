/*
 * Edits the controller's IO settings. The settings store one input or output name per function,
 * while the page shows one row per input or output carrying the function chosen for it.
 * UpdateDigInputsValues and UpdateDigOutputsValues turn the rows' choices into per-function names
 * with MappingOf. The color updates go the other way: they turn the synchronized per-function
 * names back into a function per row with ModeOf and compare that to each row's choice. Polarity
 * and analog output colors instead pair each row with the synchronized row of the same Index. Row
 * colors are stored on the rows, so AfterReadWriteParameters recomputes them.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using MCManager.Models;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the inputs/outputs page: the digital inputs with the function each one is
    /// mapped to, the digital outputs likewise, their polarities, the analog inputs and the analog
    /// outputs. A row shows modified when its function, polarity or value differs from the
    /// synchronized copy.
    /// </summary>
    public class IOSettingsViewModel : SettingsPageViewModel
    {
        // Same order as the mapping read from the drive: when two functions name the same input,
        // the earlier one is shown.
        private static readonly string[] InputModes = { IOTypeValue.sCModePositiveSwitch, IOTypeValue.sCModeNegativeSwitch, IOTypeValue.sCModeHomeSwitch,
            IOTypeValue.sCModeMotorEnable, IOTypeValue.sCModeFaultReset, IOTypeValue.sCModePWMCapture };
        /// <summary>
        /// Position i of this array must name the same function as position i of OutputsOf and the
        /// i-th assignment in UpdateDigOutputsValues.
        /// </summary>
        private static readonly string[] OutputModes = { IOTypeValue.sCModeBrake, IOTypeValue.sCModeShunt, IOTypeValue.sCModeHealth,
            IOTypeValue.sCModeInternalGenerator, IOTypeValue.sCModeInternalLimit, IOTypeValue.sCModeTargetReached };

        /// <summary>
        /// Editable IO settings, including the row collections the page binds to.
        /// </summary>
        private SettingsIO _io;
        /// <summary>
        /// Synchronized copy; its rows and per-function names are only compared against.
        /// </summary>
        private SettingsIO _ioSynch;

        public IOSettingsViewModel() : base(Category.IO)
        {
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _io = _myMC.ConfigHelper.IOSettings;
            _ioSynch = _myMC.ConfigHelperSync.IOSettings;
            return new INotifyPropertyChanged[] { _io, _ioSynch };
        }

        /// <summary>
        /// Per-row colors are stored on the rows rather than computed by getters, so every kind is
        /// recomputed after the base step. Analog input rows get no color.
        /// </summary>
        protected override void AfterReadWriteParameters()
        {
            base.AfterReadWriteParameters();
            UpdateDigitalInputsColor();
            UpdateDigitalOutputsColor();
            UpdateDigitalInputsPolarityColor();
            UpdateDigitalOutputsPolarityColor();
            UpdateAnalogOutputsColor();
        }

        public string HeaderImage { get { return Image(IOImage); } }

        public ObservableCollection<IOTypeValue> DigitalInputs { get { return _io.DigitalInputs; } }
        public ObservableCollection<IOTypeValue> DigitalOutputs { get { return _io.DigitalOutputs; } }
        public ObservableCollection<IOTypeValue> AnalogInputs { get { return _io.AnalogInputs; } }
        public ObservableCollection<IOTypeValue> AnalogOutputs { get { return _io.AnalogOutputs; } }

        /// <summary>
        /// Capability flags are read from the editable model and have no Color property.
        /// </summary>
        public bool CanConfigureDigitalInputsPolarity { get { return _io.CanConfigureDigitalInputsPolarity; } }
        public bool CanConfigureDigitalOutputsPolarity { get { return _io.CanConfigureDigitalOutputsPolarity; } }
        public bool CanConfigureAutomaticAnalogOutput { get { return _io.CanConfigureAutomaticAnalogOutput; } }

        public bool AutoUpdateDOs { get { return _io.AutoUpdateDOs; } set { _io.AutoUpdateDOs = value; } }

        public bool AutomaticAOutputEnabled { get { return _io.AutomaticAOutputEnabled; } set { _io.AutomaticAOutputEnabled = value; } }
        public Brush AutomaticAOutputEnabledColor { get { return ColorOf(_io.AutomaticAOutputEnabled != _ioSynch.AutomaticAOutputEnabled); } }

        public ObservableCollection<string> SourceRegisterValues { get { return _io.SourceRegisterValues; } }
        public string SourceRegister { get { return _io.SourceRegister; } set { _io.SourceRegister = value; } }
        public Brush SourceRegisterColor { get { return ColorOf(_io.SourceRegister != _ioSynch.SourceRegister); } }

        public ObservableCollection<string> DestinationOutputValues { get { return _io.DestinationOutputValues; } }
        public string DestinationOutput { get { return _io.DestinationOutput; } set { _io.DestinationOutput = value; } }
        public Brush DestinationOutputColor { get { return ColorOf(_io.DestinationOutput != _ioSynch.DestinationOutput); } }

        /// <summary>
        /// Order matches InputModes, so an index found in this array also picks the right mode.
        /// </summary>
        private static string[] InputsOf(SettingsIO io)
        {
            return new[] { io.PositiveSwitch, io.NegativeSwitch, io.HomeSwitch, io.EnableSignal, io.FaultReset, io.PWMCapture };
        }

        private static string[] OutputsOf(SettingsIO io)
        {
            return new[] { io.Brake, io.Shunt, io.Health, io.InternalGenerator, io.InternalLimit, io.TargetReached };
        }

        // The function a mapping gives to the named input or output.
        private static string ModeOf(string name, string[] modes, string[] mapping)
        {
            // A name absent from the mapping gives -1 and so sCModeNone. For example, an input
            // that no function names shows as no function.
            int i = Array.IndexOf(mapping, name);
            return i < 0 ? IOTypeValue.sCModeNone : modes[i];
        }

        // The input or output that the rows give to each function, "None" where no row has it.
        private static string[] MappingOf(ObservableCollection<IOTypeValue> rows, string[] modes, Func<IOTypeValue, string> modeOfRow, string none)
        {
            // For each function in order, the first row that chose it supplies the name; if no row
            // chose it, the given none value is used. For example, if rows DI1 and DI3 both choose
            // HomeSwitch, HomeSwitch maps to DI1 and DI3's choice is not stored.
            return modes.Select(mode => rows.Where(row => modeOfRow(row) == mode).Select(row => row.Name).FirstOrDefault() ?? none).ToArray();
        }

        /// <summary>
        /// A function chosen for an input takes that input in the settings.
        /// </summary>
        public void UpdateDigInputsValues()
        {
            // The none value for inputs comes from GetSwitchValueFromIndex with the GPI constant.
            // Outputs get theirs from GetOutputByValue with the GPO constant.
            string[] inputs = MappingOf(_io.DigitalInputs, InputModes, row => row.SelectedDInputMode, SettingsIO.GetSwitchValueFromIndex(SettingsIO.NOT_CONFIGURED_TO_ANY_GPI));
            // These assignments follow InputModes' order index by index.
            _io.PositiveSwitch = inputs[0];
            _io.NegativeSwitch = inputs[1];
            _io.HomeSwitch = inputs[2];
            _io.EnableSignal = inputs[3];
            _io.FaultReset = inputs[4];
            _io.PWMCapture = inputs[5];
            // Only the function colors are refreshed; the polarity colors do not depend on this
            // mapping.
            UpdateDigitalInputsColor();
        }

        public void UpdateDigOutputsValues()
        {
            // Same scheme as the inputs, with OutputModes and each row's output choice.
            string[] outputs = MappingOf(_io.DigitalOutputs, OutputModes, row => row.SelectedDOutputMode, SettingsIO.GetOutputByValue(SettingsIO.NOT_CONFIGURED_TO_ANY_GPO));
            _io.Brake = outputs[0];
            _io.Shunt = outputs[1];
            _io.Health = outputs[2];
            _io.InternalGenerator = outputs[3];
            _io.InternalLimit = outputs[4];
            _io.TargetReached = outputs[5];
            UpdateDigitalOutputsColor();
        }

        private void UpdateDigitalInputsColor()
        {
            // The synchronized per-function names are built once. Each row's synchronized function
            // is then derived from them by name and compared with the row's current choice.
            string[] synch = InputsOf(_ioSynch);
            foreach (IOTypeValue io in _io.DigitalInputs)
                io.DigitalInputColor = ColorOf(io.SelectedDInputMode != ModeOf(io.Name, InputModes, synch));
        }

        private void UpdateDigitalOutputsColor()
        {
            string[] synch = OutputsOf(_ioSynch);
            foreach (IOTypeValue io in _io.DigitalOutputs)
                io.DigitalOutputColor = ColorOf(io.SelectedDOutputMode != ModeOf(io.Name, OutputModes, synch));
        }

        private static IOTypeValue SynchOf(IOTypeValue io, ObservableCollection<IOTypeValue> synchRows)
        {
            // Rows are paired by Index, not by position or name. The result is null when the
            // synchronized collection is null or has no row with that Index.
            return synchRows == null ? null : synchRows.FirstOrDefault(row => row.Index == io.Index);
        }

        public void UpdateDigitalInputsPolarityColor()
        {
            foreach (IOTypeValue io in _io.DigitalInputs)
            {
                IOTypeValue synch = SynchOf(io, _ioSynch.DigitalInputs);
                // A row with no synchronized counterpart is never marked changed.
                io.PolarityColor = ColorOf(synch != null && io.ActiveHighPolarity != synch.ActiveHighPolarity);
            }
        }

        public void UpdateDigitalOutputsPolarityColor()
        {
            foreach (IOTypeValue io in _io.DigitalOutputs)
            {
                IOTypeValue synch = SynchOf(io, _ioSynch.DigitalOutputs);
                io.PolarityColor = ColorOf(synch != null && io.ActiveHighPolarity != synch.ActiveHighPolarity);
            }
        }

        public void UpdateAnalogOutputsColor()
        {
            foreach (IOTypeValue io in _io.AnalogOutputs)
            {
                IOTypeValue synch = SynchOf(io, _ioSynch.AnalogOutputs);
                // Analog outputs compare their Value the same way, also treating a missing
                // counterpart as unchanged.
                io.AnalogOutputColor = ColorOf(synch != null && io.Value != synch.Value);
            }
        }
    }
}
