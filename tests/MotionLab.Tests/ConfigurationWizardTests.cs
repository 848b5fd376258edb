using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using Xunit;

namespace MotionLab.Tests
{
    // 009 Configuration Wizard. Only steps that need no drive can run here: the wizard window's view
    // model and most steps hold brushes, windows or read the MotionController in their constructor,
    // and MotionController itself cannot load under Mono. So the resolution scaling, rated torque,
    // SSI codification and motor-type mapping of SaveConfiguration/OnContinue are not run here.
    public class ConfigurationWizardTests
    {
        [Fact]
        public void ActuatorLayoutFollowsLoadTypeAndBrakeAndLinearLoadDisablesTheBrake()
        {
            var actuator = new ConfigurationWizardActuatorViewModel(null, false);
            int changes = 0;
            actuator.FieldsChanged += (s, e) => changes++;
            // With no brake and the default type the layout is rotary without brake.
            Assert.True(actuator.IsRotaryMotor);

            actuator.Brake = true;
            Assert.True(actuator.IsRotaryMotorBrake);
            Assert.False(actuator.IsRotaryMotor);

            // Index 1 is the linear type. It turns the brake checkbox off but keeps Brake true,
            // which is why going back to index 0 restores the brake layout.
            actuator.CurrentElectroMechanical = actuator.ElectroMechanicalTypes[1];
            Assert.True(actuator.IsLinearMotor);
            Assert.False(actuator.IsRotaryMotorBrake);
            Assert.False(actuator.IsBrakeEnabled);
            Assert.True(actuator.Brake);
            Assert.Equal("Linear Feedback on Motor", actuator.FeedbackConfig);

            actuator.CurrentElectroMechanical = actuator.ElectroMechanicalTypes[0];
            Assert.True(actuator.IsRotaryMotorBrake);
            Assert.True(actuator.IsBrakeEnabled);
            // Layout changes raise no FieldsChanged; setting UnbalancedVerticalLoad raises it
            // exactly once.
            Assert.Equal(0, changes);
            actuator.UnbalancedVerticalLoad = true;
            Assert.Equal(1, changes);
        }

        // The motor source step (offered when the motor database is enabled) searches the catalogue
        // by name, manufacturer, reference or motor type, ignoring case.
        [Fact]
        public void MotorSourceSearchMatchesAnyFieldIgnoringCaseAndEmptyRestoresTheCatalogue()
        {
            // The catalogue is a shared singleton list. The test's entries are removed in finally,
            // so other tests see it unchanged.
            var catalogue = MotorDatabase.Instance.Motors;
            var motors = new List<MotorDatabase.MotorDatabaseEntry>
            {
                new MotorDatabase.MotorDatabaseEntry { name = "M100", manufacturer = "Acme", reference = "AC-1", serie = "", motor_type_id = 1 },
                new MotorDatabase.MotorDatabaseEntry { name = "Linear 5", manufacturer = "Beta", reference = "LV-5", serie = "", motor_type_id = 7 },
                new MotorDatabase.MotorDatabaseEntry { name = "S200", manufacturer = "Gamma", reference = "ST-2", serie = "", motor_type_id = 3 },
            };
            catalogue.AddRange(motors);
            try
            {
                // The motor source view model is reached by its type name through reflection, and
                // built with the same two arguments as the actuator step.
                Type type = typeof(ConfigurationWizardActuatorViewModel).Assembly.GetType("MCManager.ViewModels.ConfigurationWizard.ConfigurationWizardMotorSourceViewModel");
                object source = Activator.CreateInstance(type, null, false);
                Func<IEnumerable<string>> found = () => ((IEnumerable<MotorDatabase.MotorDatabaseEntry>)type.GetProperty("MotorsFiltered").GetValue(source)).Select(m => m.name);
                Action<string> search = text => type.GetProperty("SearchText").SetValue(source, text);
                // Found entries are read again on each call. With no search text, every catalogue
                // entry is listed, including ones the test did not add.
                Assert.Equal(catalogue.Count, found().Count());

                search("ACME");
                Assert.Equal(new[] { "M100" }, found());
                search("lv-");
                Assert.Equal(new[] { "Linear 5" }, found());
                // No field of S200 holds "stepper", so motor_type_id 3 is matched through its type
                // name rather than its number.
                search("stepper");
                Assert.Equal(new[] { "S200" }, found());
                // An empty search restores the whole catalogue instead of matching nothing.
                search("");
                Assert.Equal(catalogue.Count, found().Count());
            }
            finally
            {
                motors.ForEach(m => catalogue.Remove(m));
            }
        }

        // The motor step's constructor reads the MotionController, so the view model is made
        // without it; the pole checkbox and the catalogue filter use neither.
        [Fact]
        public void MotorStepPolesCheckboxKeepsThePairCount()
        {
            // The constructor is skipped, so every field starts at its default.
            var motor = (ConfigurationWizardMotorViewModel)FormatterServices.GetUninitializedObject(typeof(ConfigurationWizardMotorViewModel));
            motor.RotaryBrushlessPolesField = 4;

            // Checked, the field shows poles rather than pairs: 4 pairs become 8. Unchecking shows
            // 4 again, and the pair count stays 4 throughout.
            motor.IsPolesChecked = true;
            Assert.Equal(8, motor.RotaryBrushlessPolesField);
            Assert.Equal(4, motor.RotaryBrushlessPairPoles);
            motor.IsPolesChecked = false;
            Assert.Equal(4, motor.RotaryBrushlessPolesField);
            Assert.Equal(4, motor.RotaryBrushlessPairPoles);
        }

        [Fact]
        public void MotorStepListsEverySeriesAndFiltersPartNumbersByTheChosenSeries()
        {
            var catalogue = MotorDatabase.Instance.LinearMotors;
            var motors = new List<MotorDatabase.MotorDatabaseEntry>
            {
                new MotorDatabase.MotorDatabaseEntry { manufacturer = "Acme", serie = "LM 45", reference = "A1" },
                new MotorDatabase.MotorDatabaseEntry { manufacturer = "Acme", serie = "LM 45 flat", reference = "A2" },
                new MotorDatabase.MotorDatabaseEntry { manufacturer = "Acme", serie = "LM-i", reference = "A3" },
            };
            catalogue.AddRange(motors);
            try
            {
                var motor = (ConfigurationWizardMotorViewModel)FormatterServices.GetUninitializedObject(typeof(ConfigurationWizardMotorViewModel));
                motor.LoadDBMotors();
                motor.Manufacturer = "Acme";
                // The series list starts with the "-" placeholder and lists each series once.
                Assert.Equal(new[] { "-", "LM 45", "LM 45 flat", "LM-i" }, motor.Series);

                motor.Serie = "LM 45";
                // Series match exactly, so "LM 45" does not take in "LM 45 flat".
                Assert.Equal(new[] { "-", "A1" }, motor.PartNumbers);
                Assert.Equal(new[] { "A1" }, motor.MotorsFiltered.Select(m => m.reference));
                // Choosing a series filters only the part numbers; the series list keeps all 4
                // entries.
                Assert.Equal(4, motor.Series.Count);
            }
            finally
            {
                motors.ForEach(m => catalogue.Remove(m));
            }
        }
    }
}
