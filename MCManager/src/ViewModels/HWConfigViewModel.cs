using System;
using System.Globalization;
using System.IO;
using System.Windows.Input;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    /// <summary>
    /// View model of the HW config window: writes the chosen hardware configuration file and the
    /// programming date to a detected drive and stores them to non-volatile memory. Nothing in the
    /// program fixes the file's layout; it is read as one object per line, "index subindex value"
    /// (e.g. "0x2FF0 0x08 48000"). The date goes to 0x2FF4/0x03 packed as
    /// MotionController.UpdateOnlineInfo unpacks it: day in bits 0-4, month in bits 5-8, two-digit
    /// year in bits 9-15.
    /// </summary>
    public class HWConfigViewModel : ViewModelBase
    {
        private string _hwProgrammingDate;
        private string _hwConfigFilePath;

        public HWConfigViewModel()
        {
            _hwProgrammingDate = DateTime.Today.ToString("dd/MM/yy");
            BrowseFileCommand = new DelegateCommand<object>(OnBrowseFile);
            UpdateHWConfigCommand = new DelegateCommand<object>(OnUpdateHWConfig);
        }

        public RadWindow Window { get; set; }

        public MCOnlineInfo MCOnlineInfo { get; set; }

        /// <summary>
        /// The date as the window's date picker shows it, "dd/MM/yy".
        /// </summary>
        public string HWProgrammingDate
        {
            get { return _hwProgrammingDate; }
            set { _hwProgrammingDate = value; OnPropertyChanged("HWProgrammingDate"); }
        }

        public string HWConfigFilePath
        {
            get { return _hwConfigFilePath; }
            set { _hwConfigFilePath = value; OnPropertyChanged("HWConfigFilePath"); }
        }

        public ICommand BrowseFileCommand { get; private set; }

        public void OnBrowseFile(object arg)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == true)
            {
                HWConfigFilePath = dialog.FileName;
            }
        }

        public ICommand UpdateHWConfigCommand { get; private set; }

        public void OnUpdateHWConfig(object arg)
        {
            try
            {
                MCLIB_NET.INode node = MCOnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(MCOnlineInfo.NodeID);

                foreach (string line in File.ReadAllLines(HWConfigFilePath))
                {
                    string[] fields = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length > 0)
                        node.Write<uint>(DataConverter.getNumericValueU16(fields[0]), DataConverter.getNumericValueU8(fields[1]), DataConverter.getNumericValueU32(fields[2]));
                }

                DateTime date = DateTime.ParseExact(HWProgrammingDate, "dd/MM/yy", CultureInfo.CurrentCulture);
                node.Write<ushort>(0x2FF4, 0x03, (ushort)(date.Day | (date.Month << 5) | ((date.Year % 100) << 9)));

                node.SaveAllParametersToNonVolatileMemory();
                Window.Close();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Update HW Config", "Error updating the HW configuration: " + ex.Message);
            }
        }
    }
}
