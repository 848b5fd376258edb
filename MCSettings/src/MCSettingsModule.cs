/*
 * Registers each settings, sensor and control-loop view with the Unity container as a named
 * mapping from object to the view type, so a view can later be created by asking the container for
 * an object under its key. The constructor receives the container and region manager by injection
 * and rejects null for either. Only after Initialize has run do the keys resolve; the container is
 * the only state the registrations share.
 */
using System;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using MCSettings.Views;

namespace MCSettings
{
    /// <summary>
    /// Prism calls Initialize when it loads the module, and the container and region manager come
    /// in through constructor injection.
    /// </summary>
    public class MCSettingsModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public MCSettingsModule(IUnityContainer container, IRegionManager regionManager)
        {
            // Checking both dependencies here makes a missing one fail at construction, with the
            // parameter name, instead of later inside Initialize.
            if (container == null) throw new ArgumentNullException("container");
            if (regionManager == null) throw new ArgumentNullException("regionManager");
            _container = container;
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Each call maps object to a concrete view under a string key. Under Unity's default
            // transient lifetime, every resolve of object by that key builds a new view, and
            // registering the same key again replaces the earlier mapping.
            _container.RegisterType(typeof(object), typeof(ActuatorSettingsView), "ActuatorSettings");
            _container.RegisterType(typeof(object), typeof(EnableDisableSettingsView), "EnableDisableSettings");
            _container.RegisterType(typeof(object), typeof(MotionLimitsSettingsView), "MotionLimitsSettings");
            _container.RegisterType(typeof(object), typeof(SystemProtectionsSettingsView), "SystemProtectionsSettings");
            
            _container.RegisterType(typeof(object), typeof(MotorSettingsView), "MotorSettings");

            _container.RegisterType(typeof(object), typeof(BrakeSettingsView), "BrakeSettings");
            _container.RegisterType(typeof(object), typeof(ShuntSettingsView), "ShuntSettings");
            _container.RegisterType(typeof(object), typeof(IOSettingsView), "IOSettings");
            _container.RegisterType(typeof(object), typeof(ThresholdsSettingsView), "ThresholdsSettings");

            _container.RegisterType(typeof(object), typeof(MotionSettingsView), "MotionSettings");
            _container.RegisterType(typeof(object), typeof(SourcesSettingsView), "SourcesSettings");
            _container.RegisterType(typeof(object), typeof(CommutationSettingsView), "CommutationSettings");

            _container.RegisterType(typeof(object), typeof(SensorDigitalEncoderView), "SensorDigitalEncoder");
            _container.RegisterType(typeof(object), typeof(SensorAbsoluteEncoderView), "SensorAbsoluteEncoder");
            _container.RegisterType(typeof(object), typeof(SensorSensorlessView), "SensorSensorless");
            _container.RegisterType(typeof(object), typeof(SensorDigitalHallsView), "SensorDigitalHalls");
            _container.RegisterType(typeof(object), typeof(SensorAnalogHallsView), "SensorAnalogHalls");
            // Unlike its neighbours, this key keeps the View suffix, so callers must use the exact
            // string SensorAnalogSignalView.
            _container.RegisterType(typeof(object), typeof(SensorAnalogSignalView), "SensorAnalogSignalView");
            _container.RegisterType(typeof(object), typeof(SensorSinCosView), "SensorSinCos");
            _container.RegisterType(typeof(object), typeof(SensorTachometerView), "SensorTachometer");

            // The control-loop keys name the loop rather than the view class, so PositionLoop
            // resolves to PositionControlView.
            _container.RegisterType(typeof(object), typeof(PositionControlView), "PositionLoop");
            _container.RegisterType(typeof(object), typeof(VelocityControlView), "VelocityLoop");
            _container.RegisterType(typeof(object), typeof(TorqueControlView), "TorqueLoop");

            _container.RegisterType(typeof(object), typeof(ProfilerSettingsView), "ProfilerSettings");
            _container.RegisterType(typeof(object), typeof(PDOSettingsView), "PDOSettings");
            _container.RegisterType(typeof(object), typeof(HomingSettingsView), "HomingSettings");

            _container.RegisterType(typeof(object), typeof(CommunicationsSettingsView), "CommunicationsSettings");
            _container.RegisterType(typeof(object), typeof(FrictionCompensationView), "FrictionCompensationSettings");

        }
    }
}
