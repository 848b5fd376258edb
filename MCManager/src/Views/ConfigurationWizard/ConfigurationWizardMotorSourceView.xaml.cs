/*
 * Hosts the motor source wizard page and shows a picture of the motor selected in its grid. When
 * the grid selection changes, the handler downloads the selected entry's image file by name into
 * memory. It decodes the bytes into a bitmap and shows it only if that motor is still the
 * selection. An entry with no image name clears both the picture and its border.
 */
using MCManager.Models;
using static MCManager.Models.MotorDatabase;
using MCManager.ViewModels.ConfigurationWizard;
using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls.GridView;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardMotorSourceView.xaml
    /// </summary>
    public partial class ConfigurationWizardMotorSourceView : UserControl
    {
        ConfigurationWizardMotorSourceViewModel _vm;
        public ConfigurationWizardMotorSourceView(MotionController motionController, bool _bDriveSetupDone)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardMotorSourceViewModel(motionController, _bDriveSetupDone);
            this.DataContext = _vm;
        }
        private async void RadGridView_SelectedCellsChanged(object sender, GridViewSelectedCellsChangedEventArgs e)
        {
            Telerik.Windows.Controls.RadGridView startingChild = (Telerik.Windows.Controls.RadGridView)sender;
            var currentCell = startingChild.CurrentCell;
            MotorDatabaseEntry seletedMotor = startingChild.SelectedItem as MotorDatabaseEntry;

            Thickness thicknessOn = new Thickness(2.0, 2.0, 2.0, 2.0);
            Thickness thicknessOff = new Thickness(0.0, 0.0, 0.0, 0.0);

            // A null image name and an empty string both count as no picture and go to the else
            // branch.
            if (seletedMotor != null && seletedMotor.image != null && (!seletedMotor.image.Equals("")))
            {
                try
                {
                    imageBorder.BorderThickness = thicknessOn;
                    BitmapImage image = new BitmapImage();

                    int bufferSize = 100;

                    var request = WebRequest.Create(new Uri("https://motordb.example/motorpictures/download/" + seletedMotor.image, UriKind.Absolute));
                    // A timeout of -1 means the request waits without limit.
                    request.Timeout = -1;
                    BinaryReader reader = new BinaryReader((await request.GetResponseAsync()).GetResponseStream());
                    MemoryStream memoryStream = new MemoryStream();
                    byte[] buffer = new byte[bufferSize];
                    // Copies the response in reads of up to 100 bytes until a read returns 0,
                    // which marks the end of the stream.
                    int bytesRead = await reader.BaseStream.ReadAsync(buffer, 0, bufferSize);
                    while (bytesRead > 0)
                    {
                        memoryStream.Write(buffer, 0, bytesRead);
                        bytesRead = await reader.BaseStream.ReadAsync(buffer, 0, bufferSize);
                    }

                    image.BeginInit();
                    // The writes left the position at the end, so the stream must be rewound or
                    // the decoder would read no bytes.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    image.StreamSource = memoryStream;
                    image.EndInit();

                    // The awaits let the user change the selection meanwhile; this check keeps a
                    // slower, older download from replacing the picture of a newer choice.
                    if (ReferenceEquals(startingChild.SelectedItem, seletedMotor))
                    {
                        myImage.Source = image;
                    }
                }
                catch (Exception ex)
                {
                }
            }
            else
            {
                // Assigning an empty BitmapImage clears the picture.
                imageBorder.BorderThickness = thicknessOff;
                BitmapImage image = new BitmapImage();
                myImage.Source = image;
            }
        }
    }
}
