namespace MCSettings.Models
{
    /// <summary>
    /// One row of a wizard's result: the parameter's current value and the value the test
    /// suggests.
    /// </summary>
    public class WizardResults
    {
        public WizardResults(string currentValue, string suggestedValue, string name)
        {
            CurrentValue = currentValue;
            SuggestedValue = suggestedValue;
            Name = name;
        }

        public string CurrentValue { get; set; }
        public string SuggestedValue { get; set; }
        public string Name { get; set; }
    }
}
