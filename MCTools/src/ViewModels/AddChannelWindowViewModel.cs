/*
 * Lets the user pick which controller registers appear as scope channels and passes the choice
 * back through the "MainRegion" region context. The constructor takes the current channel
 * collection from that context and clears it. It then builds a whitelist of registers with units
 * and colors, matches the controller's register list against it, ticks rows that already have a
 * channel, and sorts the rows by name. OK writes a new collection to the context: selected
 * registers (existing channels are reused, others are created), followed by every math channel.
 * Cancel only closes the window, so the context stays null. Colors are drawn from a seeded Random
 * without repeats until the palette pool runs out.
 */
using MCManager.Models;
using MCTools.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ColorPicker;

namespace MCTools.ViewModels
{
    /// <summary>
    /// One whitelist entry: a register's index and sub-index as hex text, its type, its units and
    /// time-units labels, and the color a new channel for it starts with.
    /// </summary>
    public class RegisterInfo
    {
        public RegisterInfo(string sIndex, string sSubIndex, RegisterType type, string sUnits, string sTimeUnits, Color color)
        {
            this.Index = sIndex;
            this.SubIndex = sSubIndex;
            this.Type = type;
            this.Units = sUnits;
            this.TimeUnits = sTimeUnits;
            this.ChannelColor = color;
        }

        public string Index { get; set; }
        public string SubIndex { get; set; }
        public RegisterType Type { get; set; }
        public string Units { get; set; }
        public string TimeUnits { get; set; }
        public Color ChannelColor { get; set; }
    }

    /// <summary>
    /// Window must be set before either command runs, because OnOk and OnCancel both close it.
    /// </summary>
    public class AddChannelWindowViewModel : ViewModelBase
    {
        #region CONSTANTS
        /// <summary>
        /// Fixed seed, so with the same palette and the same number of draws, each opening of the
        /// dialog assigns the same colors in the same order.
        /// </summary>
        private const int i32CSeedForChannelColor = 1000;
        /// <summary>
        /// Time-unit label given to every whitelist entry in both modes.
        /// </summary>
        private const string POLLING_CHANNEL_TIME_UNIT_TEXT = "s";

        #endregion
        #region VARIABLES

        /// <summary>
        /// The "MainRegion" Context is the hand-off slot: it holds the caller's channels on entry
        /// and the updated list after OnOk.
        /// </summary>
        private readonly IRegionManager _regionManager;

        private MCManagerClass _mcManager;
        private MotionController _myMC;

        private RadWindow _window;

        private SettingsMotor _motor;
        /// <summary>
        /// Picks indexes into _colors; seeded in the constructor before any color is drawn.
        /// </summary>
        private Random _randomizer;
        /// <summary>
        /// Working pool of colors. Each draw removes one, and the pool is rebuilt from the palette
        /// when it is empty.
        /// </summary>
        private List<Color> _colors;
        /// <summary>
        /// Whitelist filled by CreateRegistersList and searched by GetRegisterInfo. A register not
        /// listed here gets no row.
        /// </summary>
        private ObservableCollection<RegisterInfo> _registers;

        /// <summary>
        /// Channels passed in by the caller, both "_REGISTER_" and "_MATH_" types. They are read on
        /// entry and again in OnOk.
        /// </summary>
        private ObservableCollection<IScopeChannel> _currentChannels;
        
        /// <summary>
        /// Rows shown to the user. CreateAvailableChannelsList replaces the whole collection with a
        /// sorted copy.
        /// </summary>
        private ObservableCollection<AvailableChannel> _availableChannels;

       
        #endregion

        #region PUBLIC INTERFACE

        public AddChannelWindowViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            _mcManager = MCManagerClass.Instance;
            string driveName = _mcManager.CurrentDriveInfo.Name;
            // The controller used for units and register lists is the online one whose name
            // matches the current drive.
            _myMC = _mcManager.getOnlineMCByName(driveName);

            _motor = _myMC.ConfigHelper.MotorSettings;

            // Context must hold an ObservableCollection<IScopeChannel>. With anything else, the
            // as-cast gives null, and the loops over _currentChannels in
            // CreateAvailableChannelsList and OnOk fail.
            _currentChannels = _regionManager.Regions["MainRegion"].Context as ObservableCollection<IScopeChannel>;

            // Cleared at once, so the caller finds a list in the context only after OnOk has
            // written one.
            _regionManager.Regions["MainRegion"].Context = null;
            // Seeded before CreateAvailableChannelsList, which draws a color for every whitelist
            // entry.
            _randomizer = new Random(i32CSeedForChannelColor);

            // Needs _myMC and _currentChannels already set: it reads the controller's registers
            // and ticks rows that match existing channels.
            CreateAvailableChannelsList();
            
            CancelCommand = new DelegateCommand<object>(this.OnCancel);
            OkCommand = new DelegateCommand<object>(this.OnOk);
        }


        public RadWindow Window
        {
            get { return _window; }
            set { _window = value; OnPropertyChanged("Window"); }
        }

        
        public ObservableCollection<AvailableChannel> AvailableChannels
        {
            get { return _availableChannels; }
        }
        
        /// <summary>
        /// Unit labels are read live from the controller's converter. CreateRegistersList stores
        /// them in the whitelist entries.
        /// </summary>
        public string PositionUnits
        {
            get { return _myMC.UnitsConverter.PositionUnit; }
        }

        public string VelocityUnits
        {
            get { return _myMC.UnitsConverter.VelocityUnit; }
        }

        public string AccelerationUnits
        {
            get { return _myMC.UnitsConverter.AccelerationUnit; }
        }

        public string TorqueUnits
        {
            get { return UnitsConverter.GetTorqueUnits(_myMC); }
        }


        public ICommand CancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Closes without writing the region context, so the caller sees the null set in the
        /// constructor.
        /// </summary>
        public void OnCancel(object arg)
        {
            _window.Close();
        }

        public ICommand OkCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Result order is the selected register rows in their sorted order, then the math channels
        /// in their original order. Register channels whose row is unticked are dropped.
        /// </summary>
        public void OnOk(object arg)
        {
            ObservableCollection<IScopeChannel> updatedListOfChannels = new ObservableCollection<IScopeChannel>();
            // Says whether the current row already had a channel. It is reset after each row.
            bool bMatchingChannelFound = false;

            //ADD SELECTED REGISTERS
            foreach (AvailableChannel line in _availableChannels)
            {
                if (line.IsSelected)
                {
                    foreach (IScopeChannel ch in _currentChannels)
                    {
                        // Only register channels are compared here. Math channels are copied over
                        // in the second loop.
                        if (ch.ChannelType == "_REGISTER_")
                        {
                            // An existing channel for the same register object is kept, so its
                            // other state carries over. Only its color and chart are taken from
                            // the row.
                            if ((ch as ScopeRegisterChannel).Object == line.MCObj)
                            {
                                bMatchingChannelFound = true;
                                ch.Color = line.ChannelColor;
                                ch.SelectedChart = line.SelectedChart;
                                updatedListOfChannels.Add(ch);
                                break;
                            }
                        }
                    }
                    // No existing channel matched, so a new one is built from the row's register,
                    // color, type and units.
                    if (!bMatchingChannelFound)
                    {
                        ScopeRegisterChannel uiScopeRegisterChannel = new ScopeRegisterChannel(line.MCObj, line.ChannelColor, line.RegType, line.Units, line.TimeUnits);
                        uiScopeRegisterChannel.SelectedChart = line.SelectedChart;
                        updatedListOfChannels.Add(uiScopeRegisterChannel);
                    }
                }

                // Reset so the next row's search starts from false.
                bMatchingChannelFound = false;
            }

            //ADD MATH CHANNELS
            foreach (IScopeChannel ch in _currentChannels)
            {
                if (ch.ChannelType == "_MATH_")
                {
                    bMatchingChannelFound = true;
                    updatedListOfChannels.Add(ch);
                }
            }

            //SET LIST OF SELECTED CHANNELS
            _regionManager.Regions["MainRegion"].Context = updatedListOfChannels;

            _window.Close();
        }
        #endregion

        #region INTERNAL HELPERS
        /// <summary>
        /// Builds one row per register on the controller that is also in the whitelist. A register
        /// without sub-objects is looked up with sub-index "0x00". A register with sub-objects adds
        /// only its sub-objects, each labelled with the parent's name. For example, a controller
        /// object 0x2600 with three sub-objects gives rows for 0x2600/0x01 to 0x03, because all
        /// three are whitelisted.
        /// </summary>
        private void CreateAvailableChannelsList()
        {
            _availableChannels = new ObservableCollection<AvailableChannel>();

            // The whitelist must exist before the GetRegisterInfo lookups below.
            CreateRegistersList();

            foreach (MCObject obj in _myMC.RegisterList)
            {
                if (obj.SubNumber == 0)
                {
                    RegisterInfo reg = GetRegisterInfo(obj.Index, "0x00");
                    if (reg != null)
                    {
                        // A top-level register row gets an empty parent name.
                        _availableChannels.Add(new AvailableChannel(obj, string.Empty, reg.Type, reg.Units, reg.TimeUnits, reg.ChannelColor));
                    }
                }
                else
                {
                    foreach (MCObject subObj in obj.SubObjects)
                    {
                        RegisterInfo reg = GetRegisterInfo(subObj.Index, subObj.SubIndex);
                        if (reg != null)
                        {
                            _availableChannels.Add(new AvailableChannel(subObj, obj.Name, reg.Type, reg.Units, reg.TimeUnits, reg.ChannelColor));
                        }
                    }
                }
            }

            bool selected = false;
            // A row that matches a current register channel starts ticked. It takes that channel's
            // color and chart in place of the random color from the whitelist.
            foreach (AvailableChannel line in _availableChannels)
            {
                foreach (IScopeChannel ch in _currentChannels)
                {
                    if (ch.ChannelType == "_REGISTER_")
                    {
                        if ((ch as ScopeRegisterChannel).Object == line.MCObj)
                        {
                            line.IsSelected = true;
                            line.ChannelColor = ch.Color;
                            line.SelectedChart = ch.SelectedChart;
                            selected = true;
                        }
                    }
                }
                if (selected)
                {
                    selected = false;
                }
            }

            // Sorted by Name into a new collection. Because the field is replaced, the
            // property-changed notice below is what makes bindings pick up the new list.
            List<AvailableChannel> tmpList = new List<AvailableChannel>(this._availableChannels);
            tmpList = tmpList.OrderBy(o => o.Name).ToList();

            this._availableChannels = new ObservableCollection<AvailableChannel>(tmpList);

            OnPropertyChanged("AvailableChannels");
        }

        /// <summary>
        /// Fills the whitelist. Normally it is a fixed list of index/sub-index pairs plus the
        /// 0x2a03 group. When the "DEVELOPER_ENABLED" setting is true, every controller register is
        /// added with units "-". That setting must hold a bool, because of the direct cast.
        /// </summary>
        private void CreateRegistersList()
        {
            _registers = new ObservableCollection<RegisterInfo>();

            if (!(bool)ConfigurationManager.Instance.GetValue("DEVELOPER_ENABLED"))
            {
                // Each Add draws one color, so the order of these entries decides which color each
                // entry gets.
                _registers.Add(new RegisterInfo("0x6062", "0x00", RegisterType.Position, PositionUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x6063", "0x00", RegisterType.Position, PositionUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x6064", "0x00", RegisterType.Position, PositionUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x606b", "0x00", RegisterType.Velocity, VelocityUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x606c", "0x00", RegisterType.Velocity, VelocityUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x6071", "0x00", RegisterType.Torque, TorqueUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x6074", "0x00", RegisterType.Torque, TorqueUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x6077", "0x00", RegisterType.Torque, TorqueUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                // Current entries use a fixed "mA" label instead of a converter unit.
                _registers.Add(new RegisterInfo("0x6078", "0x00", RegisterType.Current, "mA", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x607a", "0x00", RegisterType.Position, PositionUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x60f4", "0x00", RegisterType.Position, PositionUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x60fa", "0x00", RegisterType.Regular, "-", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x60fc", "0x00", RegisterType.Position, PositionUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x60fd", "0x00", RegisterType.Regular, "-", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x60ff", "0x00", RegisterType.Velocity, VelocityUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x20c2", "0x01", RegisterType.Regular, "mCº", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2101", "0x01", RegisterType.Regular, "mV", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2600", "0x01", RegisterType.Regular, "ADC counts", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2600", "0x02", RegisterType.Regular, "ADC counts", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2600", "0x03", RegisterType.Regular, "ADC counts", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2601", "0x01", RegisterType.Current, "mA", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2601", "0x02", RegisterType.Current, "mA", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2340", "0x01", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2340", "0x02", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2340", "0x03", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2350", "0x01", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2350", "0x02", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2353", "0x00", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2305", "0x03", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                
                _registers.Add(new RegisterInfo("0x6083", "0x00", RegisterType.Regular, "c/s2", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x6084", "0x00", RegisterType.Regular, "c/s2", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2435", "0x05", RegisterType.Regular, "‰", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2435", "0x06", RegisterType.Regular, "μs", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x243a", "0x00", RegisterType.Motion, "{Motion Units}", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2344", "0x00", RegisterType.Regular, "2*pi/65536", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2381", "0x00", RegisterType.Position, PositionUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2382", "0x00", RegisterType.Position, PositionUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                
                _registers.Add(new RegisterInfo("0x2610", "0x01", RegisterType.Regular, "mV", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2610", "0x02", RegisterType.Regular, "mV", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2610", "0x03", RegisterType.Regular, "mV", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2611", "0x01", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2611", "0x02", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2602", "0x01", RegisterType.Current, "mA", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2602", "0x02", RegisterType.Current, "mA", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2602", "0x03", RegisterType.Current, "mA", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2603", "0x01", RegisterType.Current, "mA", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2603", "0x02", RegisterType.Current, "mA", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2A0A", "0x02", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2A0A", "0x03", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2A0A", "0x04", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2A0A", "0x05", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2A0B", "0x02", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2A0B", "0x03", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2A0B", "0x04", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2A0B", "0x05", RegisterType.Regular, "", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2315", "0x00", RegisterType.Acceleration, AccelerationUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));

                _registers.Add(new RegisterInfo("0x2800", "0x05", RegisterType.Torque, TorqueUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2800", "0x06", RegisterType.Torque, TorqueUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2800", "0x07", RegisterType.Torque, TorqueUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                _registers.Add(new RegisterInfo("0x2800", "0x0c", RegisterType.Torque, TorqueUnits, POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));


                // The number of 0x2a03 sub-entries is read from the controller's 0x2a03/0x00
                // value. No entries are added when that object is missing.
                MCObject mcRegGroups = _myMC.getObjectByIndex("0x2a03", "0x00");
                if (mcRegGroups != null)
                {
                    byte subCount = DataConverter.getNumericValueU8(mcRegGroups.Value);
                    // A value of 3 gives sub-indexes "0x01", "0x02" and "0x03". A value of 0 adds
                    // nothing.
                    for (byte i = 1; i <= subCount; i++)
                    {
                        // Lower-case hex with two digits, the "0x0c" style of the other
                        // sub-indexes.
                        string scSubIndex = "0x" + i.ToString("X2").ToLower();
                        _registers.Add(new RegisterInfo("0x2a03", scSubIndex, RegisterType.Regular, "ADC counts", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                    }
                }

            }
            else
            {
                // Developer mode adds each register under its own sub-index text, then each of its
                // sub-objects. For a top-level register, the later lookup with "0x00" finds it
                // only if that text matches, ignoring case.
                foreach (MCObject reg in _myMC.RegisterList)
                {
                    _registers.Add(new RegisterInfo(reg.Index, reg.SubIndex, RegisterType.Regular, "-", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                    if (reg.SubNumber > 0)
                    {
                        foreach (MCObject subReg in reg.SubObjects)
                        {
                            _registers.Add(new RegisterInfo(subReg.Index, subReg.SubIndex, RegisterType.Regular, "-", POLLING_CHANNEL_TIME_UNIT_TEXT, GetRandomColor()));
                        }
                    }
                }
            }


        }

        /// <summary>
        /// String match on index and sub-index, ignoring case; with duplicates the last match
        /// wins, and null means the register is not offered.
        /// </summary>
        private RegisterInfo GetRegisterInfo(string sIndex, string sSubIndex)
        {
            RegisterInfo info = null;
            foreach (RegisterInfo reg in _registers)
            {
                // Ignoring case lets whitelist entries such as "0x2A0A" match a controller index
                // written as "0x2a0a".
                if (string.Equals(reg.Index, sIndex, StringComparison.InvariantCultureIgnoreCase) &&
                    string.Equals(reg.SubIndex, sSubIndex, StringComparison.InvariantCultureIgnoreCase))
                {
                    info = reg;
                }
            }

            return info;
        }

        /// <summary>
        /// Rebuilds the color pool from the Telerik standard palette, minus two blocked colors. The
        /// as-cast needs GetColors to return a List&lt;Color&gt;; otherwise _colors is null.
        /// </summary>
        private void createColorsList()
        {
            StandardPalette palette = new StandardPalette();
            _colors = palette.GetColors() as List<Color>;

            // Loops over a copy so that removing from _colors does not change the list being
            // enumerated.
            List<Color> list = _colors.ToList();

            List<string> noColors = new List<string>();
            noColors.Add("#FF7030A0");
            noColors.Add("#FF002060");

            foreach (Color color in list)
            {
                foreach (string blockedColor in noColors)
                {
                    // A color is removed when its ARGB text form contains either blocked string.
                    if (color.ToString().Contains(blockedColor))
                    {
                        _colors.Remove(color);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a color drawn from the pool and removes it, so no color repeats until the pool
        /// is empty and rebuilt.
        /// </summary>
        private Color GetRandomColor()
        {
            if (_colors == null || _colors.Count < 1)
            {
                createColorsList();
            }

            // Random.Next excludes its upper bound. With 5 colors the index is 0 to 3; with 1
            // color, Next(0, 0) returns 0.
            int i = _randomizer.Next(0, _colors.Count - 1);
            Color color = _colors.ElementAt(i);
            _colors.Remove(color);

            return color;
        }
        #endregion
    }
}
