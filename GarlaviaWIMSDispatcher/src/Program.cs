using System;
using System.Configuration;
using System.ServiceProcess;
using log4net.Config;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Starts the dispatcher.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Reads the GarlaviaWimsProfiles section and runs the dispatcher as the service it names,
        /// or in this console when that name is NOSERVICE (Enter stops it).
        /// </summary>
        static void Main()
        {
            XmlConfigurator.Configure();
            ProfilesSection section = (ProfilesSection)ConfigurationManager.GetSection(ProfilesSection.SECTION_NAME);
            DispatcherService service = new DispatcherService(section);
            if (section.ServiceName == DispatcherService.NoService)
            {
                service.StartProfiles();
                Console.WriteLine("Garlavia WIMS Dispatcher running. Press Enter to stop.");
                Console.ReadLine();
                service.StopProfiles();
            }
            else
            {
                ServiceBase.Run(service);
            }
        }
    }
}
