using System.Windows.Input;

namespace MCManager.Models
{
    /// <summary>
    /// To show a review of the parameters to write
    /// </summary>
    public class WriteParametersReview
    {

        private MotionController _motionController;

        /// <summary>
        /// Motion Controller associated to this review of parameters to write
        /// </summary>
        public MotionController CurrentMotionController
        {
            get
            {
                return _motionController;
            }
        }

        private ICommand _saveCommand;
        /// <summary>
        /// Command associated with the button save
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand;
            }
        }

        /// <summary>
        /// WriteParametersReview constructor
        /// </summary>
        /// <param name="motionController">Motion Controller associated to this review  objec</param>
        /// <param name="saveCommand">Save command</param>
        public WriteParametersReview(MotionController motionController, ICommand saveCommand)
        {
            _motionController = motionController;
            _saveCommand = saveCommand;
        }
    }
}
