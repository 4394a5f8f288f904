/*
 * Starts and stops a front-end plugin. The constructor sets up a Serilog logger that writes to
 * Sentry and to the host's sink, then initializes the view session and the payment context, and
 * passes a shared stack of subscriptions to Main.Run. Dispose reverses this: it stops Main,
 * releases the subscriptions, shuts down the view session and flushes the logger. Each failing
 * stage is logged to the host log so that later steps still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Common;
using Serilog;
using Serilog.Events;
using Sentry.Serilog;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Plugin.NewPay;


namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Main.Run fills this stack and Dispose empties it, so subscriptions are released in
        /// reverse order of creation.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            // Startup exceptions are logged to the host log and not rethrown from the constructor.
            try
            {
                // This runs first so that later Log calls reach the configured sinks instead of
                // Serilog's default silent logger.
                InitializeComponents();
                
                ViewSession.Initialize();
                
                Main.Run(subscriptions);

                // Warning level meets MinimumEventLevel, so this message is sent to Sentry as an
                // event and not only kept as a breadcrumb.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    "iiko-fps",
                    "0.8.1",
                    "dev");
            }
            catch (Exception e)
            {
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            NewPay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-fps")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.8.1")
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://public-key@sentry.example/0";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = "0.8.1";
                    // Information and above are kept as breadcrumbs, at most 300. Only Warning and
                    // above become Sentry events.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;

                    item.DefaultTags.Add("ProjectName", "iiko-fps");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.8.1");
                    item.DefaultTags.Add("ReleaseType", "dev");
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// This queries the host operations API while the logger is being built, so the plugin
        /// context must already be usable then.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var hostTerminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", hostTerminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", hostTerminal.Name);
            var restaurant = Resto.Front.Api.PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("CompanyName", restaurant.CompanyName);
            item.DefaultTags.Add("DepartmentId", restaurant.DepartmentId.ToString());
        }


        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is ignored silently. Any other exception is logged.
                Main.Stop();
            }
            catch (InvalidComObjectException)
            {
                // skip it
            }
            catch (Exception e)
            {
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }

            // Each item is popped before Dispose is called, so a subscription that throws is
            // dropped and the rest are still disposed.
            while (subscriptions.Any())
            {
                try
                {
                    var subscription = subscriptions.Pop();
                    subscription.Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }

            // Buffered Sentry events are flushed before the host log records the stop.
            Log.CloseAndFlush();

            Resto.Front.Api.PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
