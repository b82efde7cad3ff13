using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NLog;
using NLog.Config;
using NLog.Targets;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Xunit;

namespace PelveNex.Extensibility.Tests
{
    public static class Started
    {
        public static readonly List<string> Names = new List<string>();
    }

    [ServiceInitOrder(20)]
    public class LateService : IService
    {
        public void InitService() { Started.Names.Add("late"); }
        public bool CanCloseService() { return true; }
        public void CloseService() { Started.Names.Add("late closed"); }
    }

    [ExportModuleType(ModuleAccessType.Private)]
    public interface IClock : IService
    {
    }

    [ServiceInitOrder(10)]
    public class EarlyService : IClock
    {
        public void InitService() { Started.Names.Add("early"); }
        public bool CanCloseService() { return true; }
        public void CloseService() { Started.Names.Add("early closed"); }
    }

    [ExportModuleType("Greeter", typeof(ISharedModule))]
    public class Greeter : ISharedModule
    {
    }

    [DelayedExportType(typeof(ISorter))]
    public interface ISorter : ISharedModule
    {
    }

    public class NameSorter : ISorter
    {
    }

    [ExportModuleType]
    public interface IFilterModule : ISharedModule
    {
    }

    public class SharpenFilter : IFilterModule
    {
    }

    public class BlurFilter : IFilterModule
    {
    }

    public class FilterModulesLocator : ModulesLocator<IFilterModule>
    {
    }

    public class ServiceLocatorTests
    {
        [Fact]
        public void EachModulePropertyOfTheLocatorReadsItsOwnModule()
        {
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ServiceLocatorTests).Assembly);
            ServiceLocatorInitializer.Initialize();
            try
            {
                // Both filters export only the default contract of IFilterModule.
                var values = new FilterModulesLocator().GetItemProperties(null).Cast<System.ComponentModel.PropertyDescriptor>().Select(p => p.GetValue(null));
                Assert.Equal(new[] { typeof(BlurFilter), typeof(SharpenFilter) }, values.Select(v => v.GetType()).OrderBy(t => t.Name));
            }
            finally
            {
                Assert.True(ServiceLocatorInitializer.UnInitialize());
                Started.Names.Clear();
            }
        }

        [Fact]
        public void RegisteredTypesAreResolvedAndServicesRunInTheirInitOrder()
        {
            Assert.True(ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ServiceLocatorTests).Assembly));
            ServiceLocatorInitializer.Initialize();
            try
            {
                var locator = Services.Helper.ServiceLocator();
                Assert.IsType<Greeter>(locator.GetModule<ISharedModule>("Greeter"));
                Assert.IsType<EarlyService>(locator.GetService<IClock>());
                // The sorter carries no export of its own: DelayedExportType gives it one.
                Assert.IsType<NameSorter>(locator.GetModules<ISorter>().Single());
                Assert.Equal(new[] { "early", "late" }, Started.Names);
            }
            finally
            {
                Assert.True(ServiceLocatorInitializer.UnInitialize());
            }

            Assert.Equal(new[] { "early", "late", "late closed", "early closed" }, Started.Names);
        }

        [Fact]
        public void RegistryErrorsAreLoggedToNLogTargets()
        {
            var target = new MemoryTarget { Layout = "${logger}|${level}|${message}" };
            var configuration = LogManager.Configuration ?? new LoggingConfiguration();
            configuration.AddRule(NLog.LogLevel.Trace, NLog.LogLevel.Fatal, target);
            LogManager.Configuration = configuration;

            // A file that can't be registered is logged through Log.Helper.Extensibility().
            Assert.False(ServiceLocatorInitializer.Registry.RegisterAssembly("missing.dll"));

            Assert.Contains(target.Logs, l => l.StartsWith("ServiceLocator|Error|Unable to register assembly 'missing.dll'"));
        }
    }
}
