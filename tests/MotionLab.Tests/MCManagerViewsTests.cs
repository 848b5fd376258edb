using System;
using System.Windows.Input;
using Xunit;

namespace MotionLab.Tests
{
    // 009 MCManager views. Only the getting-started slides can run here: every other view model
    // of these screens holds a RadWindow, a brush or a MotionController (whose ITreeItem members
    // return WPF types), which Mono cannot load.
    public class MCManagerViewsTests
    {
        // IntroductionSlidesWindowViewModel is internal to MCManager, so it is reached by name.
        [Fact]
        public void IntroductionSlidesStepThroughTheFiveSlidesAndStopAtTheEnds()
        {
            Type type = typeof(MCManager.ViewModels.RegionNames).Assembly.GetType("MCManager.ViewModels.IntroductionSlidesWindowViewModel");
            object slides = Activator.CreateInstance(type, true);
            Func<string, object> get = name => type.GetProperty(name).GetValue(slides);
            ICommand next = (ICommand)get("NextSlideCommand");
            ICommand previous = (ICommand)get("PreviousSlideCommand");

            Assert.Equal("../Resources/Slides/1.png", get("SelectedSlide"));
            Assert.False((bool)get("IsPreviousEnabled"));

            for (int i = 0; i < 6; i++)
                next.Execute(null);
            Assert.Equal("../Resources/Slides/5.png", get("SelectedSlide"));
            Assert.True((bool)get("IsPreviousEnabled"));
            Assert.False((bool)get("IsNextEnabled"));

            previous.Execute(null);
            Assert.Equal("../Resources/Slides/4.png", get("SelectedSlide"));
            Assert.True((bool)get("IsNextEnabled"));
        }
    }
}
