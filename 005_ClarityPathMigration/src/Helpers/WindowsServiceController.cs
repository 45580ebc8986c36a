/*
 * Stops a Windows service before work and restarts it afterwards only if it had been running. Stop
 * records the service's status in InitialStateOfService and stops the service when it is running.
 * Start does nothing unless that recorded status is Running, so Start must follow Stop on the same
 * instance. Errors in either step are written to the console and swallowed, never rethrown.
 */
using Clarity.PathMigration.Models;
using System;
using System.ServiceProcess;

namespace Clarity.PathMigration.Helpers
{
    internal class WindowsServiceController
    {
        private string _serviceName;
        /// <summary>
        /// Null until Stop finds the service; it stays null if no installed service has the name.
        /// </summary>
        public ServiceControllerStatus? InitialStateOfService { get; set; }

        public WindowsServiceController(string serviceName = "Clarity Monitoring Service")
        {
            _serviceName = serviceName;
        }

        internal void Start()
        {
            try
            {
                if (!InitialStateOfService.HasValue) return;
                if (InitialStateOfService != ServiceControllerStatus.Running) return;
                // Looks the service up by exact, case-sensitive name among installed services; if
                // none matches, nothing is started.
                ServiceController[] services = ServiceController.GetServices();
                foreach (ServiceController service in services)
                {
                    if (service.ServiceName == _serviceName)
                    {
                        ServiceController sc = new ServiceController(_serviceName);
                        // Only a service that is exactly Stopped is started; any other status is
                        // left as it is.
                        if (sc.Status == ServiceControllerStatus.Stopped)
                        {
                            Logger.WriteLine("Starting " + _serviceName);
                            sc.Start();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"====== Unable to start the {_serviceName}. {e.Message}. A manual rescan might be required to see files.  ======");
            }
            finally
            {
                // The rescan message is logged in every case, even when Start returned early or
                // failed.
                Logger.WriteLine(_serviceName + " will start rescanning. This will take a while to populate files in existing Clarity projects...");
            }
        }

        internal void Stop()
        {
            try
            {
                Logger.WriteLine("Reading services...");

                ServiceController[] services = ServiceController.GetServices();
                foreach (ServiceController service in services)
                {
                    if (service.ServiceName == _serviceName)
                    {
                        ServiceController sc = new ServiceController(_serviceName);
                        InitialStateOfService = sc.Status;
                        if (sc.Status == ServiceControllerStatus.Running)
                        {
                            Logger.WriteLine("Stopping " + _serviceName);
                            sc.Stop();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"====== Unable stop the {_serviceName}. {e.Message}. A manual rescan might be required to see files.  ======");
            }
        }
    }
}
