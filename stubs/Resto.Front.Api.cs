// Stand-in for the point-of-sale host and its plug-in API: only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Resto.Front.Api.Data.Common;

namespace Resto.Front.Api.Data.Common
{
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        string CompanyName { get; }
        Guid DepartmentId { get; }
    }
}

namespace Resto.Front.Api.Attributes
{
    // Licensing is the host's own: nothing is checked here.
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message, Exception exception);
    }

    public interface IPaymentProcessor
    {
        string PaymentSystemKey { get; }
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
        IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor);
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
    }

    public sealed class Host : IOperationService, ILog, ITerminal, IRestaurant
    {
        public Host(string terminalName, string companyName)
        {
            Name = terminalName;
            CompanyName = companyName;
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; }
        public string CompanyName { get; }
        public Guid DepartmentId { get; } = Guid.NewGuid();
        public List<string> PaymentSystems { get; } = new List<string>();

        public ITerminal GetHostTerminal() => this;
        public IRestaurant GetHostRestaurant() => this;

        public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor)
        {
            var key = paymentProcessor.PaymentSystemKey;
            PaymentSystems.Add(key);
            Info("Payment system registered: " + key);
            var registration = new Component();
            registration.Disposed += (sender, e) => PaymentSystems.Remove(key);
            return registration;
        }

        public void Info(string message) => Console.WriteLine("INFO  " + message);
        public void Warn(string message) => Console.WriteLine("WARN  " + message);
        public void Error(string message, Exception exception) => Console.WriteLine("ERROR " + message + " " + exception);

        // Front.exe PLUGIN.dll TERMINAL COMPANY: runs the plug-in until a line is read.
        public static void Main(string[] args)
        {
            new Host(args[1], args[2]);
            var type = Assembly.LoadFrom(args[0]).GetTypes().Single(typeof(IFrontPlugin).IsAssignableFrom);
            using ((IDisposable)Activator.CreateInstance(type))
            {
                Console.ReadLine();
            }
        }
    }
}
