/*
 * Starts or stops a Windows service named on the command line, with the action as the first
 * argument and the service name as the second. Main calls StartService or StopService, and if that
 * returns false it waits one second and calls it once more, ignoring the second result. Both
 * helpers read the service status, assert control permission for that service, send the command
 * and wait for the target state. Any exception in a helper becomes a false result.
 */
using System;
using System.ServiceProcess;
using System.Security.Permissions;
using System.Security;
using System.Threading;

namespace LorviTec
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any other number of arguments does nothing, and because the action is upper-cased
            // before matching, "stop" and "Stop" both work.
            if (args.Length == 2)
            {
                string action = args[0];
                string service_name = args[1];
                if (action.ToUpper() == "START")
                {
                    // False also means the service was already running, so an already-running
                    // service still gets the one-second wait and a second attempt.
                    if (!StartService(service_name))
                    {
                        // try starting service once more
                        Thread.Sleep(1000);
                        StartService(service_name);
                    }
                }
                else if (action.ToUpper() == "STOP")
                {
                    if (!StopService(service_name))
                    {
                        // try stopping the service once more
                        Thread.Sleep(1000);
                        StopService(service_name);
                    }
                }
            }
        }

        public static bool StopService(string service_name)
        {
            bool success = true;
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = service_name;
                // A service that is already stopped, or that reports it cannot be stopped, returns
                // false without any command being sent.
                if (sc.Status != ServiceControllerStatus.Stopped && sc.CanStop)
                {
                    PermissionSet newPermissionSet = new PermissionSet(PermissionState.None);
                    // permission to assert
                    newPermissionSet.AddPermission(new SecurityPermission(SecurityPermissionFlag.Assertion));
                    newPermissionSet.AddPermission(new ServiceControllerPermission(ServiceControllerPermissionAccess.Control, sc.MachineName, sc.ServiceName));
                    // Demand throws if callers lack these permissions, which ends in the catch
                    // below; Assert then lets the control call below pass its own permission
                    // check.
                    newPermissionSet.Demand();
                    newPermissionSet.Assert();

                    sc.Stop();
                    // This overload has no timeout, so a service that never reaches Stopped blocks
                    // here.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception)
            {
                // Reading Status for an unknown service name throws, so that case also ends here
                // as false.
                success = false;
            }
            return success;
        }

        public static bool StartService(string service_name)
        {
            bool success = true;
            try
            {
                ServiceController sc = new ServiceController();
                sc.ServiceName = service_name;
                if (sc.Status != ServiceControllerStatus.Running)
                {
                    PermissionSet newPermissionSet = new PermissionSet(PermissionState.None);
                    // permission to assert
                    newPermissionSet.AddPermission(new SecurityPermission(SecurityPermissionFlag.Assertion));
                    newPermissionSet.AddPermission(new ServiceControllerPermission(ServiceControllerPermissionAccess.Control, sc.MachineName, sc.ServiceName));
                    newPermissionSet.Demand();
                    newPermissionSet.Assert();

                    sc.Start();
                    // This call waits up to 30 seconds (the default service start timeout) for the
                    // service to report Running, and throws if it does not.
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

    }
}
