using MCManager.Models;
using MCManager.Models.Enums;
using MCManager.ViewModels;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for FirmwareLoaderWindow.xaml: updates a drive's firmware over USB/serial
    /// or CAN, or, in advanced mode, a drive reached through a chosen port or CAN interface.
    /// </summary>
    public partial class FirmwareLoaderWindow : RadWindow
    {
        private FirmwareLoaderViewModel _vm;

        public FirmwareLoaderWindow(BaudRate baudRate, bool isCan, bool isAdvanced)
        {
            InitializeComponent();

            _vm = new FirmwareLoaderViewModel(baudRate, isCan, isAdvanced);
            _vm.Window = this;
            DataContext = _vm;
        }

        /// <summary>
        /// Gives the loader the drive to update, with its firmware and the latest one published for
        /// its interface. The recovery loader passes no drive.
        /// </summary>
        public void SetMCOnlineInfo(MCOnlineInfo mcOnlineInfo)
        {
            _vm.MCOnlineInfo = mcOnlineInfo;
            if (mcOnlineInfo == null)
                return;

            _vm.ActualFirmwareVersion = mcOnlineInfo.FirmwareVersion;
            _vm.FirmwareUpdated = !mcOnlineInfo.LatestUpdateAvailable;

            DriveInformationDatabase database = DriveInformationDatabase.Instance;
            DriveInformationDatabase.FirmwareInformationEntry lastFirmware;
            if (mcOnlineInfo.SupportedCommunicationInterface == "EtherCAT")
            {
                database.getLastECATFirmwareVersion(mcOnlineInfo.ProductId);
                lastFirmware = database.LastECATFirmware;
            }
            else
            {
                database.getLastCANFirmwareVersion(mcOnlineInfo.ProductId);
                lastFirmware = database.LastCANFirmware;
            }
            _vm.LastFirmwareVersion = lastFirmware.name;
            _vm.LastFirmwareId = lastFirmware.id.ToString();
        }

        public void EnableAdvancedMode()
        {
            _vm.EnableAdvancedMode();
        }
    }
}
