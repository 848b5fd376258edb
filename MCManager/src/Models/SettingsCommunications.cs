/*
 * Holds the UART communication settings of one motion controller as bindable properties, starting
 * from fixed defaults. Every property change raises PropertyChanged. The class listens to its own
 * event to refresh the controller's not-synchronized marker for the Communications category. A
 * change to the status-word setting first asks the owning controller to recompute its
 * communication warnings.
 */
using MCManager.Models.Enums;
using System;
using static System.Windows.Visibility;

namespace MCManager.Models
{
    public class SettingsCommunications : Telerik.Windows.Controls.ViewModelBase
    {
        // Default values
        private const Byte DEFAULT_UART_DAISYCHAIN = 0;
        private const Byte DEFAULT_UART_BASE_FORMAT = 0;
        private const Byte DEFAULT_UART_STATUS_WORD = 1;

        // Attributes
        private Byte                    _uartDaisyChain;
        private Byte                    _uartBaseFormat;
        private Byte                    _uartStatusWord;
        private MotionController        _ownerMotionController;

        #region CONSTRUCTOR
        /// <summary>
        /// Fields are assigned directly and the handler is attached last, so building the object
        /// raises no change notification and touches no category marker.
        /// </summary>
        public SettingsCommunications(MotionController motionController)
        {
            _ownerMotionController              = motionController;
            _uartDaisyChain                     = DEFAULT_UART_DAISYCHAIN;
            _uartBaseFormat                     = DEFAULT_UART_BASE_FORMAT;
            _uartStatusWord                     = DEFAULT_UART_STATUS_WORD;

            this.PropertyChanged                += SettingsProfiler_PropertyChanged;
        }
        #endregion

        #region PROPERTIES
        public Byte UARTDaisyChain
        {
            get { return _uartDaisyChain; }
            set
            {
                _uartDaisyChain = value;
                OnPropertyChanged("UARTDaisyChain");
            }
        }
        public Byte UARTBaseFormat
        {
            get { return _uartBaseFormat; }
            set
            {
                _uartBaseFormat = value;
                OnPropertyChanged("UARTBaseFormat");
            }
        }
        /// <summary>
        /// The owner's warnings are recomputed before PropertyChanged fires, so the handler and
        /// bound views see warnings that match the new value. A null owner passed to the
        /// constructor makes this setter throw.
        /// </summary>
        public Byte UARTStatusWord
        {
            get { return _uartStatusWord; }
            set
            {
                _uartStatusWord = value;
                _ownerMotionController.UpdateCommunicationsSettingsWarnings();
                OnPropertyChanged("UARTStatusWord");
            }
        }
        #endregion

        #region HANDLERS
        /// <summary>
        /// Runs for every property name, so a change to any of the three settings marks the
        /// Communications category.
        /// </summary>
        private void SettingsProfiler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Communications, _ownerMotionController);
        }
        #endregion
    }
}
