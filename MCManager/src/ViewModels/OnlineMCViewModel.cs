/*
 * Drives the summary page for one connected motion controller held in _myMC. When navigation
 * arrives with an "ID" parameter, OnNavigatedTo looks the controller up by name, subscribes to its
 * changes and registers a refresh callback with the toolbar for after parameter reads and writes.
 * On the first visit to a non-virtual device it may also show a firmware-outdated dialog or a
 * configuration-wizard suggestion. Nearly every bound property is computed from _myMC on each get,
 * so RefreshValues raises change notifications for all of them and starts a background loop that
 * cycles the drive pictures. OnNavigatedFrom detaches the toolbar callbacks and cancels that loop,
 * and the commands open modal dialogs or move the navigation tree to a category page.
 */
using System;
using System.Linq;
using System.Text;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using MCManager.Models;
using MCManager.Models.Enums;
using MCManager.Views;
using MCManager.Views.ConfigurationWizard;
using System.ComponentModel;
using Telerik.Windows.Controls;
using MCManager.ViewModels.ViewHelpers;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows;
using System.Threading;

namespace MCManager.ViewModels
{
    /// <summary>
    /// Bound properties dereference _myMC without null checks, so they assume OnNavigatedTo has
    /// already assigned a controller before any binding reads them.
    /// </summary>
    public class OnlineMCViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        /// <summary>
        /// Resolved once from the service locator when the view model is constructed.
        /// </summary>
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Null until OnNavigatedTo runs. It is replaced if the view is navigated to with another
        /// controller ID, and the PropertyChanged handler is moved to the new controller at the
        /// same time.
        /// </summary>
        private MotionController _myMC;
        /// <summary>
        /// Created in the constructor and started by RefreshValues. OnNavigatedFrom cancels it, and
        /// it writes SelectedImage from its worker thread.
        /// </summary>
        private BackgroundWorker _imageBackgroundWorker;
        /// <summary>
        /// Reset to 0 by every RefreshValues call. The image loop keeps its own counter and does
        /// not read this field.
        /// </summary>
        private int _selectedIndex;
        /// <summary>
        /// Starts empty, so the first image path the worker assigns always differs and raises a
        /// change notification.
        /// </summary>
        private string _selectedImage = "";
        
        /// <summary>
        /// Each image getter asks ResourceNames.ImageConverter to turn a file name, passed as the
        /// converter parameter, into a path string. The conversion runs again on every read, and
        /// the other converter arguments are null.
        /// </summary>
        public string ActuatorImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "actuator_24.png", null); }
        }

        public string MotionImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "motion_24.png", null); }
        }

        public string CommutationImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "commutation_24.png", null); }
        }

        public string CommandSourceImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "sources_24.png", null); }
        }

        public string IOSmallImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "io_24.png", null); }
        }

        public string SystemProtectionsSmallImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "system_protections_24.png", null); }
        }

        public string MotionLimitsSmallImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "motion_limits_24.png", null); }
        }
        #region Visibility
        /// <summary>
        /// Depends on the edited ConfigHelper motor type, not the synced copy. The row is visible
        /// only when SettingsMotor.IsBrushless accepts that type.
        /// </summary>
        public Visibility CommutationSensorVisibility
        {
            get
            {
                if (!SettingsMotor.IsBrushless(_myMC.ConfigHelper.MotorSettings.MotorType))
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Visible in any position operation mode. It is also visible in a velocity operation mode
        /// when the velocity sensor is set to EstimateFromPosition, so a position sensor row still
        /// appears for that velocity setup.
        /// </summary>
        public Visibility PositionFeedbackVisibility
        {
            get
            {
                if (SettingsMotion.IsPositionOperationMode(_myMC.ConfigHelper.MotionSettings.OperationMode) ||
                    (SettingsMotion.IsVelocityOperationMode(_myMC.ConfigHelper.MotionSettings.OperationMode) && _myMC.ConfigHelper.FeedbacksSettings.VelocitySensor == VelocityFeedbacks.EstimateFromPosition))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible for velocity operation modes only, whatever the velocity sensor setting is.
        /// </summary>
        public Visibility VelocityFeedbackVisibility
        {
            get
            {
                if (SettingsMotion.IsVelocityOperationMode(_myMC.ConfigHelper.MotionSettings.OperationMode))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        #endregion

        /// <summary>
        /// True only when the controller's object lookup for index 0x2FFE, subindex 0x00 returns an
        /// object. A null lookup yields false.
        /// </summary>
        public bool CanChangeDriveName
        {
            get { return _myMC.getObjectByIndex("0x2FFE", "0x00") != null; }
        }

        /// <summary>
        /// Text comes from the enum's localized description for the edited motor type.
        /// </summary>
        public string MotorType
        {
            get { return _myMC.ConfigHelper.MotorSettings.MotorType.GetLocalizedDescription(); }
        }
        /// <summary>
        /// Compares the edited ConfigHelper value with the ConfigHelperSync value. Equal values
        /// give BaseBrush and any difference gives ModifiedBrush, and the other Color properties
        /// below repeat this test for their own setting.
        /// </summary>
        public Brush MotorTypeColor
        {
            get
            {
                if (_myMC.ConfigHelper.MotorSettings.MotorType == _myMC.ConfigHelperSync.MotorSettings.MotorType)
                    return LayoutValues.BaseBrush;
                else
                    return LayoutValues.ModifiedBrush;
            }
        }


        public string PositionFeedback
        {
            get { return _myMC.ConfigHelper.FeedbacksSettings.PositionSensor.GetLocalizedDescription(); }
        }
        public Brush PositionFeedbackColor
        {
            get
            {
                if (_myMC.ConfigHelper.FeedbacksSettings.PositionSensor == _myMC.ConfigHelperSync.FeedbacksSettings.PositionSensor)
                    return LayoutValues.BaseBrush;
                else
                    return LayoutValues.ModifiedBrush;
            }
        }

        public string CommutationSensor
        {
            get { return _myMC.ConfigHelper.CommutationSettings.CommutationSensor.GetLocalizedDescription(); }
        }
        public Brush CommutationSensorColor
        {
            get
            {
                if (_myMC.ConfigHelper.CommutationSettings.CommutationSensor == _myMC.ConfigHelperSync.CommutationSettings.CommutationSensor)
                    return LayoutValues.BaseBrush;
                else
                    return LayoutValues.ModifiedBrush;
            }
        }

        public string VelocityFeedback
        {
            get { return _myMC.ConfigHelper.FeedbacksSettings.VelocitySensor.GetLocalizedDescription(); }
        }
        public Brush VelocityFeedbackColor
        {
            get
            {
                if (_myMC.ConfigHelper.FeedbacksSettings.VelocitySensor == _myMC.ConfigHelperSync.FeedbacksSettings.VelocitySensor)
                    return LayoutValues.BaseBrush;
                else
                    return LayoutValues.ModifiedBrush;
            }
        }

        public string MotionMode
        {
            get { return _myMC.ConfigHelper.MotionSettings.OperationMode.GetLocalizedDescription(); }
        }
        public Brush MotionModeColor
        {
            get
            {
                if (_myMC.ConfigHelper.MotionSettings.OperationMode == _myMC.ConfigHelperSync.MotionSettings.OperationMode)
                    return LayoutValues.BaseBrush;
                else
                    return LayoutValues.ModifiedBrush;
            }
        }

        public string CommandSource
        {
            get { return _myMC.ConfigHelper.SourcesSettings.CommandSource.GetLocalizedDescription(); }
        }
        public Brush CommandSourceColor
        {
            get
            {
                if (_myMC.ConfigHelper.SourcesSettings.CommandSource == _myMC.ConfigHelperSync.SourcesSettings.CommandSource)
                    return LayoutValues.BaseBrush;
                else
                    return LayoutValues.ModifiedBrush;
            }
        }
        public string XDDFileName
        {
            // Read straight from the controller's online info, with no caching in this class.
            get { return _myMC.OnlineInfo.XddFilename; }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, unlike
        /// SelectedImage below.
        /// </summary>
        public int SelectedIndex
        {
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
            get
            {
                return _selectedIndex;
            }
        }

        /// <summary>
        /// Notifies only when the path actually changes. With a single image, only the first
        /// assignment by the worker produces a notification.
        /// </summary>
        public string SelectedImage
        {
            set
            {
                if (value != _selectedImage)
                {
                    _selectedImage = value;
                    OnPropertyChanged("SelectedImage");
                }
            }
            get
            {
                return _selectedImage;
            }
        }


        /// <summary>
        /// Builds a new collection on every read, based on the product name string. Every case,
        /// including the default, adds at least one path, so the result is never empty. Two product
        /// names add two pictures, which is what makes the background loop cycle. Several names
        /// share the same picture file.
        /// </summary>
        public ObservableCollection<string> DriveImages
        {
            get
            {
                // The worker reads Count and the indexer through separate getter calls. Each call
                // yields a fresh collection with the same contents as long as ProductNameStr does
                // not change.
                ObservableCollection<string> value = new ObservableCollection<string> { };
                switch (ProductNameStr)
                {
                    case "Venus":
                        value.Add("../Resources/venus_drive.png");
                        break;
                    case "Pluto":
                        value.Add("../Resources/pluto_drive.png");
                        break;
                    case "Neptune":
                        value.Add("../Resources/neptune_drive.png");
                        break;
                    case "Jupiter":
                        value.Add("../Resources/jupiter_drive_1.png");
                        value.Add("../Resources/jupiter_drive_2.png");
                        break;
                    case "Nix":
                        value.Add("../Resources/nix_drive_1.png");
                        break;
                    case "KDP Servo Drive":
                        value.Add("../Resources/nix_drive_1.png");
                        break;
                    case "Titan":
                        value.Add("../Resources/titan_go_drive.png");
                        break;
                    case "KDJ Servo Drive":
                        value.Add("../Resources/jupiter_drive_1.png");
                        value.Add("../Resources/jupiter_drive_2.png");
                        break;
                    case "Hydra":
                        value.Add("../Resources/hydra_drive.png");
                        break;
                    case "Triton":
                        value.Add("../Resources/triton_drive.png");
                        break;
                    case "Triton Go":
                        value.Add("../Resources/triton_go_drive.png");
                        break;
                    case "Triton Core":
                        value.Add("../Resources/triton_core_drive.png");
                        break;
                    case "MCP":
                        value.Add("../Resources/mcp_drive.png");
                        break;

                    // This case and the virtual-drive case go through ImageConverter. All the
                    // others add a relative resource path literally.
                    case "SMI21 CANopen":
                        value.Add((string)ResourceNames.ImageConverter.Convert(null, null, "SMi21_drive.png", null));
                        break;


                    case "KD1":
                        value.Add("../Resources/KD1_drive.png");
                        break;
                    case "KD2":
                        value.Add("../Resources/KD2_drive.png");
                        break;
                    case "KD3":
                        value.Add("../Resources/KD3_drive.png");
                        break;
                    case "LMA Wireless Driver":
                        value.Add("../Resources/i134-07-Front-MotionLab.png");
                        break;
                    case "SCE":
                        value.Add("../Resources/i146-02-Top-MotionLab.png");
                        break;
                    case "Ropeclimber":
                        value.Add("../Resources/i150-01-Front-MotionLab.png");
                        break;
                    case "PRO-DRIVER1":
                        value.Add("../Resources/i154-01-S1.png");
                        break;
                    case "PRO-DRIVER2":
                        value.Add("../Resources/i154-01-H2-Top-MotionLab.png");
                        break;
                    case "PRO-DRIVER3":
                        value.Add("../Resources/i154-01-H3-Top-MotionLab.png");
                        break;
                    case "GALVARIA Driver":
                        value.Add("../Resources/i159-01-Front-MotionLab.png");
                        break;
                    case "Stepper PCI Card":
                        value.Add("../Resources/i161-01-Obvavia.png");
                        break;
                    case "RENTERO Driver":
                        value.Add("../Resources/i146-01.png");
                        break;
                    case "Triton Subs Drive":
                        value.Add("../Resources/triton_subs.png");
                        break;
                    case "Earth":
                        value.Add("../Resources/earth_drive.png");
                        break;
                    case "APГOC":
                        value.Add("../Resources/nix_drive_1.png");
                        break;
                    case "ГEPИOH":
                        value.Add("../Resources/triton_go_drive.png");
                        break;
                    case "Virtual Drive":
                        value.Add((string)ResourceNames.ImageConverter.Convert(null, null, ResourceNames.VirtualDriveImage, null));
                        break;
                    // This placeholder literal must stay identical to the string that
                    // DriveImagesVisibility searches for. Otherwise unknown products would show a
                    // placeholder picture instead of collapsing it.
                    default:
                        value.Add("../Resources/undetected_drive.png");
                        break;
                }
                return value;
            }
        }

        /// <summary>
        /// Recomputes DriveImages and collapses the picture area when it holds the undetected-drive
        /// placeholder. That happens exactly when ProductNameStr matched no case in the switch.
        /// </summary>
        public Visibility DriveImagesVisibility
        {   get
            {
                if (DriveImages.Contains("../Resources/undetected_drive.png"))
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }
        /// <summary>
        /// Returns an empty string for unknown product names and for a few listed ones. Whether the
        /// link is shown is decided separately by DriveDocumentationLinkVisibility, so a new
        /// product needs an entry in both switches.
        /// </summary>
        public string DriveDocumentationLink
        {
            get
            {
                switch (ProductNameStr)
                {
                    case "Venus":
                        return "http://docs.drivemaker.example/venus";
                    case "Pluto":
                        return "http://docs.drivemaker.example/pluto";
                    case "Neptune":
                        return "http://docs.drivemaker.example/neptune";
                    case "Jupiter":
                        return "http://docs.drivemaker.example/jupiter";
                    case "Nix":
                        return "http://docs.drivemaker.example/nix";
                    case "Hydra":
                        return "http://docs.drivemaker.example/hydra";
                    case "Triton":
                        return "http://docs.drivemaker.example/triton";
                    case "Titan":
                        return "";
                    case "MCP":
                        return "http://docs.drivemaker.example/display/MCPDRV/i167-01-MCP+Driver+Home";
                    case "KD1":
                        return "http://docs.drivemaker.example/display/i15701/Manuals";
                    case "KD2":
                        return "http://docs.drivemaker.example/display/i15702/Manuals";
                    case "KD3":
                        return "http://docs.drivemaker.example/display/i15703/Manuals";
                    case "LMA Wireless Driver":
                        return "http://docs.drivemaker.example/display/i134/i134-07-Wireless+Driver+Home";
                    case "SCE":
                        return "http://docs.drivemaker.example/display/i14602/i146-02-SCE+Series+Home";
                    case "Ropeclimber":
                        return "http://docs.drivemaker.example/display/i15001/i150-01-Ropeclimber+Home";
                    case "PRO-DRIVER1":
                        return "http://docs.drivemaker.example/display/i15401/i154-01-Jalvano+drivers+Home";
                    case "PRO-DRIVER2":
                        return "http://docs.drivemaker.example/display/i15401/i154-01-Jalvano+drivers+Home";
                    case "PRO-DRIVER3":
                        return "http://docs.drivemaker.example/display/i15401/i154-01-Jalvano+drivers+Home";
                    case "GALVARIA Driver":
                        return "http://docs.drivemaker.example/display/i15901/i159-01-GALVARIA+Driver+Home";
                    case "Stepper PCI Card":
                        return "http://docs.drivemaker.example/display/i16101/Pluto+Stepper+PCI+Card";
                    case "RENTERO Driver":
                        return "http://docs.drivemaker.example/display/BOE/i166-Rentero+Home";
                    case "Earth":
                        return "http://docs.drivemaker.example/earth";
                    case "Triton Subs Drive":
                        return "";
                    // The virtual-drive name is stacked on the default label, so it gets the same
                    // empty string as any unknown name.
                    case "Virtual Drive":
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Uses its own list of product names and does not look at whether DriveDocumentationLink
        /// is empty. Any name outside this list collapses the link.
        /// </summary>
        public Visibility DriveDocumentationLinkVisibility
        {
            get
            {
                switch (ProductNameStr)
                {
                    case "Venus":
                    case "Pluto":
                    case "Neptune":
                    case "Jupiter":
                    case "Nix":
                    case "Hydra":
                    case "Triton":
                    case "Triton Go":
                    case "Triton Core":
                    case "Earth":
                    case "MCP":
                    case "KD1":
                    case "KD2":
                    case "KD3":
                    case "LMA Wireless Driver":
                    case "SCE":
                    case "Ropeclimber":
                    case "PRO-DRIVER1":
                    case "PRO-DRIVER2":
                    case "PRO-DRIVER3":
                    case "GALVARIA Driver":
                    case "Stepper PCI Card":
                    case "RENTERO Driver":
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }
        }
        
        /// <summary>
        /// The getter returns DisplayOnlyName, while the setter writes the full Name as value + " -
        /// Node " + StrNetworkID. For example, "Axis" on node "5" becomes "Axis - Node 5".
        /// IsNavigationTarget compares Name with the navigation ID, so renaming changes which ID
        /// matches this view.
        /// </summary>
        public string DisplayName
        {
            get { return _myMC.DisplayOnlyName; }
            set
            {
                _myMC.Name = value + " - Node " + _myMC.StrNetworkID;
                // Keeps the shared current-drive record in step with the new full name.
                MCManagerClass.Instance.CurrentDriveInfo.Name = _myMC.Name;
                OnPropertyChanged(() => DisplayName);
            }

        }

        public string ProductNameStr
        {
            // Both the image switch and the documentation switches depend on this value, so it
            // drives several other bindings.
            get { return _myMC.OnlineInfo.ProductNameStr; }
        }

        public string StrNetworkID
        {
            // Taken from NodeIDHex. _myMC_PropertyChanged forwards the controller's StrNetworkID
            // change so this binding updates.
            get { return _myMC.OnlineInfo.NodeIDHex; }
        }

        public string MotionChip
        {
            get { return _myMC.OnlineInfo.MotionChip; }
        }

        public string FirmwareVersion
        {
            get { return _myMC.OnlineInfo.FirmwareVersion; }
        }
        public string SerialNumber
        {
            get { return _myMC.OnlineInfo.SerialNumber; }
        }

        /// <summary>
        /// Parses the serial number as hexadecimal into a 64-bit value and writes it in base 2.
        /// Convert.ToString emits no leading zeros, so a length of 32 or more means the value is at
        /// least 2^31. Only then is it re-parsed as UInt32 and shown in decimal. For example,
        /// "80000001" becomes 2147483649, while "1A2B" (13 binary digits) is returned unchanged.
        /// </summary>
        public string UserSerialNumber
        {
            get {
                var SN = _myMC.OnlineInfo.SerialNumber;
                // A serial number that is not valid hexadecimal makes Convert throw, and this
                // getter does not catch it.
                var asStringBinary = Convert.ToString(Convert.ToInt64(SN, 16), 2);
                Console.WriteLine(asStringBinary);
                if (asStringBinary.Length >= 32)
                {
                    if(asStringBinary[0] == '1')
                        return Convert.ToUInt32(SN, 16).ToString();
                    else
                        return SN;
                }
                else
                    return SN;        
            }
        }

        public string COMPort
        {
            get { return _myMC.OnlineInfo.COMPort; }
        }
        public BaudRate CANopenBaudRate
        {
            get { return _myMC.OnlineInfo.CANopenBaudRate; }
        }

        /// <summary>
        /// Visible only if all four checks pass: the online info allows configuring the baud rate,
        /// a device instance exists, the node on channel 0 lists CAN among its supported
        /// interfaces, and the object at 0x2001/0x02 exists. The conditions short-circuit from left
        /// to right.
        /// </summary>
        public Visibility CANopenBaudRateVisibility
        {
            get
            {
                Visibility visibility = Visibility.Collapsed;
                try
                {
                    if (_myMC.OnlineInfo.CanConfigureCANopenBaudRate &&
                        _myMC.OnlineInfo.Device.Instance != null &&
                        _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID((UInt16)_myMC.OnlineInfo.NodeID).DriveCapabilities.SupportedCommunicationInterfaces.Contains(MCLIB_NET.ECommunicationInterfacesManaged.CAN) &&
                        _myMC.getObjectByIndex("0x2001", "0x02") != null)
                        visibility = Visibility.Visible;
                }
                catch(Exception)
                {
                    // Any exception in the chain, such as an empty channel list or a missing node,
                    // hides the row instead of reaching the binding.
                    visibility = Visibility.Collapsed;
                }

                return visibility;
            }
        }

        /// <summary>
        /// Defaults to Hidden rather than Collapsed, so the indicator keeps its layout space while
        /// not shown. It becomes Visible only when the node on channel 0 is a CANNode and the
        /// configured baud rate differs from the current one.
        /// </summary>
        public Visibility IsBaudRateModified
        {
            get
            {
                Visibility visible = Visibility.Hidden;
                
                try
                {
                    if (_myMC.OnlineInfo.Device.Instance != null &&
                    _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID((UInt16)_myMC.OnlineInfo.NodeID) is MCLIB_NET.CANNode &&
                        _myMC.OnlineInfo.CANopenBaudRate != _myMC.OnlineInfo.CurrentCANopenBaudRate)
                        visible = Visibility.Visible;
                }
                catch { }
                return visible;
            }
        }

        public string BaudRateModifiedText
        {
            // Text for the modified-baud-rate indicator, built from the localized description of
            // the current rate.
            get { return ("Actual baud rate is " + _myMC.OnlineInfo.CurrentCANopenBaudRate.GetLocalizedDescription() + "." + Environment.NewLine + "New baud rate will be applied after Power On."); }
        }

        public string HeaderImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "drive_48.png", null); }
        }
        /// <summary>
        /// Each Resume property delegates to CategoryHelper with its category and the controller.
        /// Nothing is cached, so the text is re-read whenever RefreshValues raises its name.
        /// </summary>
        public string ActuatorResume
        {
            get { return CategoryHelper.GetResumeCategoryInfo(Category.Actuator, _myMC); }
        }

        public string MotionResume
        {
            get { return CategoryHelper.GetResumeCategoryInfo(Category.Motion, _myMC); }
        }

        public string CommutationResume
        {
            get { return CategoryHelper.GetResumeCategoryInfo(Category.Commutation, _myMC); }
        }

        public string CommandSourceResume
        {
            get { return CategoryHelper.GetResumeCategoryInfo(Category.CommandSource, _myMC); }
        }

        public string MotionLimitsResume
        {
            get { return CategoryHelper.GetResumeCategoryInfo(Category.MotionLimits, _myMC); }
        }

        public string SystemProtectionsResume
        {
            get { return CategoryHelper.GetResumeCategoryInfo(Category.SystemProtections, _myMC); }
        }

        public string IOResume
        {
            get { return CategoryHelper.GetResumeCategoryInfo(Category.IO, _myMC); }
        }

        /// <summary>
        /// Goes through the same channel-0 node lookup as the baud-rate properties, but without a
        /// try block. A missing device instance or node therefore throws from this getter.
        /// </summary>
        public bool IsNodeIdFixedByHW
        {
            get
            {
                return _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID((UInt16)_myMC.OnlineInfo.NodeID).DriveCapabilities.IsNodeIdFixedByHW;
            }
        }

        /// <summary>
        /// Only wires up commands and the image worker. No controller data is available until
        /// OnNavigatedTo assigns _myMC.
        /// </summary>
        public OnlineMCViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            this.AdditionalDriveInformationCommand = new DelegateCommand<object>(this.OnAdditionalDriveInformation);
            this.ConfigurationWizardCommand = new DelegateCommand<object>(this.OnConfigurationWizard);
            this.ChangeDriveNameCommand = new DelegateCommand<object>(this.OnChangeDriveName);
            this.ChangeNodeIdCommand = new DelegateCommand<object>(this.OnChangeNodeId);
            this.ChangeBaudRateCommand = new DelegateCommand<object>(this.OnChangeBaudRate);
            this.NavigateActuatorCommand = new DelegateCommand<object>(this.OnNavigateActuator);
            this.NavigateMotionCommand = new DelegateCommand<object>(this.OnNavigateMotion);
            this.NavigateCommutationCommand = new DelegateCommand<object>(this.OnNavigateCommutation);
            this.NavigateCommandSourceCommand = new DelegateCommand<object>(this.OnNavigateCommandSource);
            this.NavigateMotionLimitsCommand = new DelegateCommand<object>(this.OnNavigateMotionLimits);
            this.NavigateSystemProtectionsCommand = new DelegateCommand<object>(this.OnNavigateSystemProtections);
            this.NavigateIOCommand = new DelegateCommand<object>(this.OnNavigateIO);
            _imageBackgroundWorker = new BackgroundWorker();
            _imageBackgroundWorker.DoWork += ImageWorkerDoWork;
            // Needed because OnNavigatedFrom calls CancelAsync. BackgroundWorker throws
            // InvalidOperationException on CancelAsync when cancellation support is off.
            _imageBackgroundWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Loops until cancelled or until at most one image exists. It sets the image at index i,
        /// checks for the stop conditions, sleeps six seconds, then advances. With two images the
        /// sequence is 0, 1, 0, 1, and so on. With one image it sets that image once and exits
        /// immediately.
        /// </summary>
        private void ImageWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            int i = 0;
            while (true)
            {
                // Guards the indexer in case the collection is shorter than i, because each read
                // rebuilds it from the current product name.
                if (i < DriveImages.Count)
                {
                    SelectedImage = DriveImages[i];
                }
                // Cancellation is checked only once per cycle, so a stop request can take up to
                // the six-second sleep to be noticed.
                if (_imageBackgroundWorker.CancellationPending || DriveImages.Count <= 1)
                {
                    e.Cancel = true;
                    break;
                }
                Thread.Sleep(6000);
                // The modulo wraps the index back to 0 after the last image. It is computed
                // against a freshly built collection.
                i = (i + 1) % (DriveImages.Count);
            }
            
        }

        /// <summary>
        /// The navigation framework reuses this existing instance only when the ID parameter equals
        /// the controller's full Name.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            string selectedMC = navigationContext.Parameters["ID"];
            return (_myMC.Name.Equals(selectedMC));
        }

        /// <summary>
        /// Does nothing unless an ID is supplied. It rejects the "Offline" type by throwing,
        /// switches to the named online controller and installs the toolbar callbacks. For
        /// non-virtual devices it then runs the one-time first-connection steps, and it always ends
        /// with a full refresh.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext.Parameters["ID"] != null)
            {
                if (navigationContext.Parameters["Type"].Equals("Offline"))
                {
                    throw new Exception("MCManagerOnlineMCViewModel. Error in controller type received.");
                }

                string selectedMC = navigationContext.Parameters["ID"];
                // Detaches from the previous controller first, so that controller's StrNetworkID
                // changes stop raising notifications on this view.
                if (_myMC != null)
                {
                    _myMC.PropertyChanged -= _myMC_PropertyChanged;
                }
                _myMC = MCManagerClass.Instance.getOnlineMCByName(selectedMC);
                _myMC.PropertyChanged += _myMC_PropertyChanged;
                _myMC.setTreeNodesVisibility();
                // Records the selected ID, which is the full controller name, as the current drive
                // name.
                MCManagerClass.Instance.CurrentDriveInfo.Name = selectedMC;

                // The same refresh method serves both toolbar read and write callbacks.
                // OnNavigatedFrom clears both so the toolbar stops calling into this view.
                Toolbar.Instance.AfterReadParametersDelegate = new AfterReadParametersDelegate(AfterReadWriteParameters);
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;
                // Compares against the device name literally. A virtual device skips the watchdog
                // setting, the analytics events and all first-connection dialogs.
                if (_myMC.OnlineInfo.Device.Name != "Virtual Drive")
                {
                    ConfigurationManager.Instance.SetValue("IsWatchDogActive", false);
                    // Analytics errors are ignored so navigation continues. For example, a null
                    // product name or serial number throws at ToLower and is simply swallowed.
                    try
                    {
                        AnalyticsManager.Instance.SendEvent("drive-" + _myMC.OnlineInfo.ProductName.ToLower());
                        AnalyticsManager.Instance.SendEventWithDetail("product-sn", _myMC.OnlineInfo.SerialNumber.ToLower());
                        AnalyticsManager.Instance.SendEventWithDetail("product-pn", _myMC.OnlineInfo.ProductId.ToString());
                        AnalyticsManager.Instance.SendEventWithDetail("fw-version", _myMC.OnlineInfo.FirmwareVersion);
                    }
                    catch (Exception) { }
                    // IsAlreadyConnected makes the block below run only on the first visit for
                    // this controller's online info. Later navigations skip the dialogs.
                    if (!_myMC.OnlineInfo.IsAlreadyConnected)
                    {
                        // EtherCAT nodes get a warning added under the Unknown category before any
                        // dialog is shown.
                        if (_myMC.OnlineInfo.IsECATNode)
                            _myMC.ConfigHelper.AddWarning(MessageContent.ECATCommunications, Category.Unknown);
                        // With unsupported firmware only the outdated dialog appears, and the
                        // wizard suggestion is not offered on that visit.
                        if (!_myMC.OnlineInfo.IsFirmwareSupported)
                        {
                            FirmwareOutdatedWindow w = new FirmwareOutdatedWindow();
                            w.Height = 150;
                            w.Width = 450;
                            w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            w.Owner = (Window.GetWindow((Application.Current).MainWindow));
                            w.ResizeMode = ResizeMode.NoResize;
                            w.ShowDialog();
                        }
                        else
                        {
                            try
                            {
                                // Asks only when the AskConfigurationWizard setting converts to
                                // true and the drive has a configuration wizard. It then reads
                                // object 0x2290/0x00 from the network and offers the wizard only
                                // when that unsigned 8-bit value is 0.
                                if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AskConfigurationWizard")))
                                {
                                    if (_myMC.OnlineInfo.HasConfigurationWizardAndTune)
                                    {
                                        MCObject pdConfigured = new MCObject();
                                        pdConfigured = _myMC.getObjectByIndex("0x2290", "0x00");
                                        if (DataConverter.getNumericValueU8(_myMC.readMCObjectFromNetworkConfirmed(pdConfigured).Object.Value) == 0)
                                        {
                                            ConfigurationWizardSuggestionWindow csw = new ConfigurationWizardSuggestionWindow();
                                            csw.Height = 150;
                                            csw.Width = 600;
                                            csw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                            csw.Owner = (Application.Current).MainWindow;
                                            csw.ResizeMode = ResizeMode.NoResize;
                                            // Returns focus to the main window when the suggestion
                                            // dialog closes.
                                            csw.PreviewClosed += (s, a) =>
                                            {
                                                Application.Current.MainWindow.Focus();
                                            };
                                            csw.ShowDialog();
                                        }
                                    }
                                }
                            }
                            catch(Exception e)
                            {
                                Console.WriteLine(e.Message);
                            }
                        }
                        // Set even when a dialog was skipped or the read failed, so the
                        // first-connection checks are not repeated for this controller.
                        _myMC.OnlineInfo.IsAlreadyConnected = true;
                    }
                }
                // Runs for every navigation that has an ID, including virtual devices, so all
                // bindings re-read the newly selected controller.
                AfterReadWriteParameters();
                Toolbar.Instance.UpdateToolbarSensorlessItem();
            }
        }

        /// <summary>
        /// Forwards only the StrNetworkID change. Other property changes on the controller do not
        /// update this view until the next refresh.
        /// </summary>
        private void _myMC_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StrNetworkID")
                OnPropertyChanged("StrNetworkID");
        }

        private void AfterReadWriteParameters()
        {
            RefreshValues();
        }

        /// <summary>
        /// Because the getters compute their values on demand, raising every name here is what
        /// makes the bindings pick up new controller data.
        /// </summary>
        private void RefreshValues()
        {
            OnPropertyChanged(() => DisplayName);
            OnPropertyChanged("ProductNameStr");
            OnPropertyChanged("StrNetworkID");
            OnPropertyChanged("MotionChip");
            OnPropertyChanged("FirmwareVersion");
            OnPropertyChanged("SerialNumber");
            OnPropertyChanged("COMPort");
            OnPropertyChanged("DriveImages");
            OnPropertyChanged("DriveImagesVisibility");
            OnPropertyChanged("XDDFileName");
            OnPropertyChanged("DriveDocumentationLink");
            OnPropertyChanged("DriveDocumentationLinkVisibility");
            OnPropertyChanged("CANopenBaudRate");
            OnPropertyChanged("CANopenBaudRateVisibility");
            OnPropertyChanged("IsBaudRateModified");
            OnPropertyChanged("BaudRateModifiedText");
            OnPropertyChanged("PositionFeedbackVisibility");
            OnPropertyChanged("VelocityFeedbackVisibility");
            OnPropertyChanged("CommutationSensorVisibility");
            OnPropertyChanged("MotorType");
            OnPropertyChanged("MotorTypeColor");
            OnPropertyChanged("PositionFeedback");
            OnPropertyChanged("PositionFeedbackColor");
            OnPropertyChanged("VelocityFeedback");
            OnPropertyChanged("VelocityFeedbackColor");
            OnPropertyChanged("CommutationSensor");
            OnPropertyChanged("CommutationSensorColor");
            OnPropertyChanged("MotionMode");
            OnPropertyChanged("MotionModeColor");
            OnPropertyChanged("CommandSource");
            OnPropertyChanged("CommandSourceColor");
            OnPropertyChanged("ActuatorResume");
            OnPropertyChanged("MotionResume");
            OnPropertyChanged("CommutationResume");
            OnPropertyChanged("CommandSourceResume");
            OnPropertyChanged("MotionLimitsResume");
            OnPropertyChanged("SystemProtectionsResume");
            OnPropertyChanged("IOResume");
            OnPropertyChanged("IsBinaryActivated");
            OnPropertyChanged("DriveImages");
            OnPropertyChanged("DriveImagesVisibility");
            // Resets the index for the new data. The worker is started only when idle, so repeated
            // refreshes never run two image loops at once, and a loop already running keeps its
            // own position.
            SelectedIndex = 0;
            if (!_imageBackgroundWorker.IsBusy)
            {
                _imageBackgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// CancelAsync only requests a stop. The image loop exits at its next check, within one
        /// six-second sleep.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;
            if (_imageBackgroundWorker.IsBusy)
            {
                _imageBackgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// False tells the region to drop this view when navigating away, so a new instance and a
        /// new worker are created on the next visit.
        /// </summary>
        public bool KeepAlive
        {
            get { return false; }
        }
        public ICommand AdditionalDriveInformationCommand { get; private set; }

        /// <summary>
        /// Opens a modal information window for the current controller, owned and centred on the
        /// main window.
        /// </summary>
        public void OnAdditionalDriveInformation(object arg)
        {
            DriveInformationWindow w = new DriveInformationWindow(_myMC);
            w.Owner = (Application.Current).MainWindow;
            w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            w.ShowDialog();
        }

        public ICommand ConfigurationWizardCommand { get; private set; }

        /// <summary>
        /// Runs the configuration wizard modally. The view's values are not refreshed here; the
        /// toolbar read and write callbacks handle that.
        /// </summary>
        public void OnConfigurationWizard(object arg)
        {
            new ConfigurationWizardView(_myMC)
            {
                Owner = (Application.Current).MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();
        }

        private void OnClosed(object sender, WindowClosedEventArgs e)
        {
        }

        public ICommand ChangeDriveNameCommand { get; private set; }

        /// <summary>
        /// After the modal rename dialog closes, DisplayName is raised so any new name entered
        /// there shows up.
        /// </summary>
        public void OnChangeDriveName(object arg)
        {
            new ChangeDriveNameWindow(_myMC)
            {
                Owner = (Application.Current).MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();

            OnPropertyChanged(() => DisplayName);
        }

        public ICommand ChangeNodeIdCommand { get; private set; }
        
        /// <summary>
        /// Changing the node ID affects both the network ID text and the full name, which embeds
        /// the node. Both are re-raised once the dialog closes.
        /// </summary>
        public void OnChangeNodeId(object arg)
        {
            new ChangeNodeIDWindow(_myMC)
            {
                Owner = (Application.Current).MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();

            OnPropertyChanged(() => StrNetworkID); 
            OnPropertyChanged(() => DisplayName);
        }
        
        public ICommand ChangeBaudRateCommand { get; private set; }
        
        /// <summary>
        /// Passes the configured and current baud rates to the dialog. Afterwards it re-raises the
        /// three baud-rate bindings, since the modified indicator compares the two rates.
        /// </summary>
        public void OnChangeBaudRate(object arg)
        {
            new ChangeBaudRateWindow(_myMC, CANopenBaudRate, _myMC.OnlineInfo.CurrentCANopenBaudRate)
            {
                Owner = (Application.Current).MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();
            OnPropertyChanged("CANopenBaudRate");
            OnPropertyChanged("IsBaudRateModified");
            OnPropertyChanged("BaudRateModifiedText");
        }

        public ICommand NavigateActuatorCommand { get; private set; }

        /// <summary>
        /// Builds the navigation request from the controller's NavInfo type and object id plus the
        /// page URL for the category. It then selects the matching tree node. The other Navigate
        /// handlers below follow the same two steps, each with its own category.
        /// </summary>
        public void OnNavigateActuator(object arg)
        {
            NavigationInfo ni = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.Actuator)
            };

            // Navigation is requested before the tree selection, so the category page and the
            // highlighted node refer to the same controller.
            Tree.Instance.RequestNavigate(ni);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Actuator, _myMC));
        }

        public ICommand NavigateMotionCommand { get; private set; }

        public void OnNavigateMotion(object arg)
        {
            NavigationInfo ni = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.Motion)
            };

            Tree.Instance.RequestNavigate(ni);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Motion, _myMC));
        }

        public ICommand NavigateCommutationCommand { get; private set; }

        public void OnNavigateCommutation(object arg)
        {
            NavigationInfo ni = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.Commutation)
            };

            Tree.Instance.RequestNavigate(ni);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Commutation, _myMC));
        }

        public ICommand NavigateCommandSourceCommand { get; private set; }

        public void OnNavigateCommandSource(object arg)
        {
            NavigationInfo ni = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.CommandSource)
            };

            Tree.Instance.RequestNavigate(ni);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.CommandSource, _myMC));
        }

        public ICommand NavigateMotionLimitsCommand { get; private set; }

        public void OnNavigateMotionLimits(object arg)
        {
            NavigationInfo ni = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.MotionLimits)
            };

            Tree.Instance.RequestNavigate(ni);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.MotionLimits, _myMC));
        }

        public ICommand NavigateSystemProtectionsCommand { get; private set; }

        public void OnNavigateSystemProtections(object arg)
        {
            NavigationInfo ni = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.SystemProtections)
            };

            Tree.Instance.RequestNavigate(ni);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.SystemProtections, _myMC));
        }

        public ICommand NavigateIOCommand { get; private set; }

        /// <summary>
        /// Same two-step pattern as the other Navigate handlers, using the IO category for both the
        /// page URL and the tree node path.
        /// </summary>
        public void OnNavigateIO(object arg)
        {
            NavigationInfo ni = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.IO)
            };

            Tree.Instance.RequestNavigate(ni);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.IO, _myMC));
        }
    }
}
