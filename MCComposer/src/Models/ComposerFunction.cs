using Telerik.Windows.Controls;

namespace MCComposer.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Windows;
    using System.Windows.Media;

    public abstract class ComposerFunction : ViewModelBase
    {
        /// <summary>
        /// Background of the Selected Function
        /// </summary>
        private Brush _backgroundSelected = (SolidColorBrush)Application.Current.Resources["HeaderColor"];

        /// <summary>
        /// Determines whether the function line has an error or not
        /// </summary>
        private InstructionFormatError _eError;

        /// <summary>
        /// Determines whether the Function Line has error or not
        /// </summary>
        [Display(AutoGenerateField = false)]
        public InstructionFormatError Error
        {
            get
            {
                return _eError;
            }
            set
            {
                // The setter only acts on a real change, so setting the same error again does not
                // raise PropertyChanged.
                if (value != _eError)
                {
                    _eError = value;

                    // Any state other than NoError colours the row and its selected background
                    // red. Clearing the error restores both.
                    if (_eError != InstructionFormatError.NoError)
                    {
                        SolidColorBrush backgroundBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#c9334a");
                        SolidColorBrush backgroundBrushSelected = (SolidColorBrush)new BrushConverter().ConvertFrom("#781e2c");
                        RowBackground = backgroundBrush;
                        BackgroundSelected = backgroundBrushSelected;
                    }
                    else
                    {
                        RowBackground = Brushes.Transparent;
                        BackgroundSelectedToDefault();
                    }
                    this.OnPropertyChanged("Error");
                }
            }
        }

        /// <summary>
        /// Background of the Selected Function
        /// </summary>
        [Display(AutoGenerateField = false)]
        public Brush BackgroundSelected
        {
            get
            {
                return _backgroundSelected;
            }
            set
            {
                _backgroundSelected = value;
                OnPropertyChanged("BackgroundSelected");
            }
        }

        /// <summary>
        /// Background of the Function Line
        /// </summary>
        [Display(AutoGenerateField = false)]
        public Brush RowBackground
        {
            get
            {
                return _rowBackground;
            }
            set
            {
                _rowBackground = value;
                OnPropertyChanged("RowBackground");
            }
        }

        /// <summary>
        /// Background of the Function Line
        /// </summary>
        private Brush _rowBackground = Brushes.Transparent;

        /// <summary>
        /// Reset the Background Selected to the default color
        /// </summary>
        public void BackgroundSelectedToDefault()
        {
            // This reads the resource again, so a "HeaderColor" replaced at runtime is picked up
            // here.
            BackgroundSelected = (SolidColorBrush)Application.Current.Resources["HeaderColor"];
        }
    }
}
