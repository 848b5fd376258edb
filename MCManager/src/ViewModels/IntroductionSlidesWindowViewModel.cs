/*
 * Runs a five-slide introduction carousel: a fixed list of image paths, the path currently shown,
 * and Next/Previous commands that step through the list by index. The enabled state of the two
 * buttons is recomputed inside the SelectedSlide getter, so it follows whichever slide the view
 * last read. The "don't show again" flag is only stored here; nothing in this class acts on it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Unity;
using Telerik.Windows.Controls;
using MCManager.Views;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using MCManager.Models;
using MCManager;
using MCLIB_NET;
using System.Windows.Input;

namespace MCManager.ViewModels
{
	class IntroductionSlidesWindowViewModel : ViewModelBase
	{
        private ObservableCollection<string> _slidesImages;
        public string _selectedSlide;

		private bool _bIsDontShowAgainChecked;

		private bool _bIsPreviousEnabled;

		private bool _bIsNextEnabled;

        /// <summary>
        /// Fields are set directly rather than through the properties, so no change notifications
        /// fire before the view binds. The first slide is selected and Previous starts disabled.
        /// </summary>
        public IntroductionSlidesWindowViewModel()
		{
            _slidesImages = new ObservableCollection<string>();
            _slidesImages.Add("../Resources/Slides/1.png");
            _slidesImages.Add("../Resources/Slides/2.png");
            _slidesImages.Add("../Resources/Slides/3.png");
            _slidesImages.Add("../Resources/Slides/4.png");
            _slidesImages.Add("../Resources/Slides/5.png");

            _selectedSlide = _slidesImages[0];
            _bIsDontShowAgainChecked = false;
            _bIsPreviousEnabled = false;
            _bIsNextEnabled = true;

            NextSlideCommand = new DelegateCommand<object>(this.OnNextSlide);
            PreviousSlideCommand = new DelegateCommand<object>(this.OnPreviousSlide);

        }

        public ObservableCollection<string> SlidesImages
        {
            get
            {
                return _slidesImages;
            }
            set
            {
                _slidesImages = value;
                OnPropertyChanged("SlidesImages");
            }
        }

        /// <summary>
        /// Slides are found with IndexOf, which compares strings by value and returns the first
        /// match, so every path in SlidesImages must be unique. Example with five slides: at index
        /// 4, IsPreviousEnabled becomes true and IsNextEnabled false. Each read of this getter
        /// raises both button notifications again.
        /// </summary>
        public string SelectedSlide
        {
            get
            {
                if (SlidesImages.IndexOf(_selectedSlide) == 0)
                {
                    IsPreviousEnabled = false;


                }
                else
                {
                    IsPreviousEnabled = true;
                }

                if (SlidesImages.IndexOf(_selectedSlide) == SlidesImages.Count - 1)
                {
                    IsNextEnabled = false;
                    
                }
                else
                {
                    IsNextEnabled = true;
                }
                return _selectedSlide;
            }
            set
            {
                // Only a real change raises the notification; the view then re-reads the getter,
                // which updates the button flags.
                if (_selectedSlide != value)
                {
                    _selectedSlide = value;
                    OnPropertyChanged(() => SelectedSlide);

                }
            }
        }


		public bool IsDontShowAgainChecked
		{
			get
			{
				return _bIsDontShowAgainChecked;
			}
			set
			{
				_bIsDontShowAgainChecked = value;
				OnPropertyChanged("IsDontShowAgainChecked");
			}

		}

		public bool IsPreviousEnabled
		{
			get
			{
				return _bIsPreviousEnabled;
			}
			set
			{
				_bIsPreviousEnabled = value;
				OnPropertyChanged("IsPreviousEnabled");
			}

		}
		public bool IsNextEnabled
		{
			get
			{
				return _bIsNextEnabled;
			}
			set
			{
				_bIsNextEnabled = value;
				OnPropertyChanged("IsNextEnabled");
			}

		}


        public ICommand NextSlideCommand { get; set; }

        private void OnNextSlide(object obj)
        {
            // Bounds check: on the last of five slides, 4 + 1 < 5 fails and the selection stays
            // where it is.
            if (SlidesImages.IndexOf(SelectedSlide) + 1 < SlidesImages.Count)
                SelectedSlide = SlidesImages[SlidesImages.IndexOf(SelectedSlide) + 1];
        }

        public ICommand PreviousSlideCommand { get; set; }
        

        private void OnPreviousSlide(object obj)
        {
            // Same check at the start: on the first slide, 0 - 1 >= 0 fails, so nothing changes.
            if (SlidesImages.IndexOf(SelectedSlide) - 1 >= 0)
                SelectedSlide = SlidesImages[SlidesImages.IndexOf(SelectedSlide) - 1];
        }
    }

}
