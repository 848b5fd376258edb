/*
 * Backs the communications settings page for one online motion controller. Navigation with an "ID"
 * parameter finds the controller by name. It then binds two CommunicationsSettings objects: the
 * editable one from ConfigHelper and the synced one from ConfigHelperSync. Each UART setting
 * appears as a string taken from a two-item list. A matching Color property shows the modified
 * brush whenever the editable byte differs from the synced byte. Toolbar read/write callbacks,
 * units-converter changes and model change events all re-raise property notifications. Leaving the
 * page pushes edits back through CategoryHelper, clears the toolbar callbacks and detaches every
 * handler.
 */
using MCManager;
using MCManager.Models;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MCLIB_NET;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Telerik.Windows.Controls;
using CommonServiceLocator;
using MCManager.Models.Enums;
using MCManager.Views;
using System.Linq;

namespace MCSettings.ViewModels
{
    public class CommunicationsSettingsViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        private readonly IRegionManager _regionManager;
        private MotionController _myMC;
        /// <summary>
        /// Editable settings that the UART setters write into. It stays null until GetParameters
        /// runs on navigation.
        /// </summary>
        private SettingsCommunications _communications;
        /// <summary>
        /// Synced copy of the same settings, read only by the Color getters as the baseline for the
        /// modified/base brush choice.
        /// </summary>
        private SettingsCommunications _communicationsSynch;
        
        public CommunicationsSettingsViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            ChangeNodeIdCommand = new DelegateCommand<object>(OnChangeNodeId);
            ChangeBaudRateCommand = new DelegateCommand<object>(OnChangeBaudRate);
            ChangeUARTBaudRateCommand = new DelegateCommand<object>(OnChangeUARTBaudRate);

            // List order is part of the byte mapping: index 0 stands for byte 0 and index 1 for
            // any non-zero byte in the UART getters and setters.
            EnabledDisabledValues = new ObservableCollection<string>() { "Disabled","Enabled"};
            UartBaseFormatValues = new ObservableCollection<string>() { "Hexadecimal", "Decimal" };

            ResetLocalModelSettingsVariables();
        }

        public Visibility AreSectionLinksAvailable
        {
            get
            {
                return DocumentationLinks.AreSectionLinksAvailable ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string HeaderImage { get { return (string)ResourceNames.ImageConverter.Convert(null, null, "communications_48.png", null); } }
        public string IOImage { get { return (string)ResourceNames.ImageConverter.Convert(null, null, "io_24.png", null); } }

        public string UartDaisyChain
        {
            // Any non-zero byte reads as the second list entry. The setter stores 0 only when the
            // text equals the first entry; any other string stores 1. For example, a stored 2
            // displays "Enabled", and writing "Enabled" back stores 1.
            get { return _communications.UARTDaisyChain != 0 ? EnabledDisabledValues[1] : EnabledDisabledValues[0]; }
            set { _communications.UARTDaisyChain = (byte)(value == EnabledDisabledValues[0] ? 0 : 1); }
        }
        public Brush UartDaisyChainColor
        {
            // Compares raw bytes rather than displayed text. A stored 2 against a synced 1 is
            // shown as modified even though both display "Enabled".
            get { return _communications.UARTDaisyChain != _communicationsSynch.UARTDaisyChain ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }


        public string UARTStatusWord
        {
            get { return _communications.UARTStatusWord != 0 ? EnabledDisabledValues[1] : EnabledDisabledValues[0]; }
            set { _communications.UARTStatusWord = (byte)(value == EnabledDisabledValues[0] ? 0 : 1); }
        }
        public Brush UARTStatusWordColor
        {
            get { return _communications.UARTStatusWord != _communicationsSynch.UARTStatusWord ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }


        public string UartBaseFormat
        {
            // Same mapping as the other UART flags: 0 gives "Hexadecimal", and any other value
            // gives "Decimal".
            get { return _communications.UARTBaseFormat != 0 ? UartBaseFormatValues[1] : UartBaseFormatValues[0]; }
            set { _communications.UARTBaseFormat = (byte)(value == UartBaseFormatValues[0] ? 0 : 1); }
        }
        public Brush UartBaseFormatColor
        {
            get { return _communications.UARTBaseFormat != _communicationsSynch.UARTBaseFormat ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }

        public string StrNetworkID
        {
            get { return _myMC.OnlineInfo.NodeIDHex; }
        }

        public bool IsNodeIdFixedByHW
        {
            // Looks up the node on the device's first channel by the current node ID and reads its
            // capability flag.
            get { return _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).DriveCapabilities.IsNodeIdFixedByHW; }
        }
        public bool IsBinaryActivated
        {
            get { return _myMC.OnlineInfo.IsBinaryActivated; }
            set
            {
                // The cast throws when the node is not a SerialNode. The empty catch then leaves
                // OnlineInfo unchanged, and the notification below still makes bindings re-read
                // the old value.
                try
                {
                    ((SerialNode)(object)_myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID)).IsBinaryEnabled = value;
                    _myMC.OnlineInfo.IsBinaryActivated = value;
                }
                catch { }
               OnPropertyChanged(() => IsBinaryActivated);
            }
        }
        public string UartBinary
        {
            get { return IsBinaryActivated ? EnabledDisabledValues[1] : EnabledDisabledValues[0]; }
            set
            {
                // Any text other than the first entry ("Disabled") turns binary mode on.
                IsBinaryActivated = (value == EnabledDisabledValues[0] ? false : true);
                OnPropertyChanged(() => UartBinary);
            }
        }
        public Visibility SerialBinaryVisibility
        {
            get
            {
                Visibility visibility = Visibility.Collapsed;
                try
                {   //serial node and binary parameter available
                    // Visible only when the node is a SerialNode and the object at index 0x2000,
                    // subindex 0x08 exists. Any exception during the lookup collapses the section.
                    if (_myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID) is SerialNode
                        && _myMC.getObjectByIndex("0x2000", "0x08") != null)
                        visibility = Visibility.Visible;
                }
                catch (System.Exception)
                { visibility = Visibility.Collapsed; }

                return visibility;
            }
        }

        public BaudRate CANopenBaudRate
        {
            get { return _myMC.OnlineInfo.CANopenBaudRate; }
        }

        public UARTBaudRate UARTBaudRate
        {
            get { return _myMC.OnlineInfo.UARTBaudRate; }
        }

        public Visibility CANopenBaudRateVisibility
        {
            get
            {
                Visibility visibility = Visibility.Collapsed;
                try
                {
                    // The && chain short-circuits, so the Device.Instance null test runs before
                    // ChannelsGet. The CAN interface must be listed, and object 0x2001/0x02 must
                    // be present, for the section to show.
                    if (_myMC.OnlineInfo.CanConfigureCANopenBaudRate && _myMC.OnlineInfo.Device.Instance != null && _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).DriveCapabilities.SupportedCommunicationInterfaces.Contains(ECommunicationInterfacesManaged.CAN))
                    {
                        if (_myMC.getObjectByIndex("0x2001", "0x02") != null)
                            visibility = Visibility.Visible;
                    }
                }
                catch (System.Exception) 
                { visibility = Visibility.Collapsed; }

                return visibility;
            }
        }

        #region INavigationAware
        //Returns if the navigator can navigate to this view or not
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Navigation without an "ID" parameter changes nothing, so no controller is bound and
            // no handlers are attached.
            if (navigationContext.Parameters["ID"] != null)
            {
                string motionControllerName = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = motionControllerName;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(motionControllerName);

                // Removing before adding keeps a single subscription even if the page is navigated
                // to repeatedly for the same controller.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

                // GetParameters attaches the settings handlers first. CategoryHelper then
                // refreshes the models from the dictionary, and the final AfterReadWriteParameters
                // call pushes those refreshed values and colours to the bindings.
                GetParameters();
                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.Communications, _myMC);
                AfterReadWriteParameters();
            }
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            //if the device still exists we must update the Dictionary and NotSynch images
            if (_myMC != null)
            {
                // Edits are written back to the dictionary, and the tree's not-synced marker is
                // refreshed, only while the connection is alive. The units handler is detached in
                // either case.
                if (!_myMC.ConnectionLost)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Communications, _myMC);
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.Communications, _myMC), _myMC);
                }
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;

            // Detaches the handlers so the shared settings objects stop raising notifications into
            // this discarded view model.
            ResetLocalModelSettingsVariables();
        }

        public bool KeepAlive
        {
            // False makes the region drop this view on navigation away, so each visit builds a new
            // instance through the constructor.
            get { return false; }
        }
        #endregion

        #region Property Changed
        private void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }
        /// <summary>
        /// Re-raises the model's property name, plus that name with "Color" appended. If the model
        /// raises "UARTStatusWord", both "UARTStatusWord" and "UARTStatusWordColor" refresh here; a
        /// name with no matching property here refreshes nothing.
        /// </summary>
        void _settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");
        }
        private void UnitsConverter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignores converter changes after the connection is lost or before a controller is
            // bound.
            if (_myMC != null && !_myMC.ConnectionLost)
                UpdateParameterValues();
        }
        #endregion

        private void ResetLocalModelSettingsVariables()
        {
            if (_communications != null) _communications.PropertyChanged -= _settings_PropertyChanged;
            if (_communicationsSynch != null) _communicationsSynch.PropertyChanged -= _settings_PropertyChanged;

            _communications = null;
            _communicationsSynch = null;
        }

        #region Updaters

        /// <summary>
        /// Covers only the three UART flag strings. Binary mode and the baud rates are not
        /// re-raised here.
        /// </summary>
        private void UpdateParameterValues()
        {
            OnPropertyChanged("UartDaisyChain");
            OnPropertyChanged("UARTStatusWord");
            OnPropertyChanged("UartBaseFormat");
        }
        private void UpdateVisibilities()
        {
        }
        private void UpdateParameterColors()
        {
            OnPropertyChanged("UartDaisyChainColor");
            OnPropertyChanged("UARTStatusWordColor");
            OnPropertyChanged("UartBaseFormatColor");
        }
        #endregion

        private void GetParameters()
        {
            try
            {
                // get settings from MCManager
                _communications = _myMC.ConfigHelper.CommunicationsSettings;
                // Both objects are subscribed, so a change to the synced copy also refreshes the
                // colours. If any step throws, the error is shown and the fields may be only
                // partly assigned.
                _communications.PropertyChanged += _settings_PropertyChanged;
                _communicationsSynch = _myMC.ConfigHelperSync.CommunicationsSettings;
                _communicationsSynch.PropertyChanged += _settings_PropertyChanged;

                AfterReadWriteParameters();
            }
            catch (System.Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }
        }

        public ICommand ChangeNodeIdCommand { get; private set; }

        public void OnChangeNodeId(object arg)
        {
            var dialog = new ChangeNodeIDWindow(_myMC);
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }
        public ICommand ChangeBaudRateCommand { get; private set; }

        public void OnChangeBaudRate(object arg)
        {
            // Passes both the configured CANopen baud rate and the rate currently in use to the
            // dialog.
            var dialog = new ChangeBaudRateWindow(_myMC, CANopenBaudRate, _myMC.OnlineInfo.CurrentCANopenBaudRate);
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }
        public ICommand ChangeUARTBaudRateCommand { get; private set; }

        public void OnChangeUARTBaudRate(object arg)
        {
            // Modal dialog owned by the main window; the call blocks until the dialog closes.
            var dialog = new ChangeUARTBaudRateWindow(_myMC);
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }
        public ObservableCollection<string> EnabledDisabledValues { get; set; }
        public ObservableCollection<string> UartBaseFormatValues { get; set; }
    }
}
