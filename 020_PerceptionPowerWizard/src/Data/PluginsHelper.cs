/*
 * Uses MEF to find plugins: the constructor scans the executing assembly's folder for DLLs whose
 * names contain PowerWizard. It fills the ImportMany properties with every exported hardware
 * provider, measurement method info, comment handler and data source manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Reflection;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data {
    class PluginsHelper {

        [ImportMany(typeof(IPWHardwareProvider))]
        internal IEnumerable<IPWHardwareProvider> HardwareProviders { get; set; }

        [ImportMany(typeof(IPWMeasurementMethodInfo))]
        internal IEnumerable<IPWMeasurementMethodInfo> MeasurementMethods { get; set; }


        [ImportMany(typeof(IPWCommentHandler))]
        internal IEnumerable<IPWCommentHandler> CommentHandler { get; set; }


        [ImportMany(typeof(IPWDataSourceManager))]
        internal IEnumerable<IPWDataSourceManager> DataSourceManagers { get; set; }

        internal PluginsHelper() {

            String codebase = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            AggregateCatalog aggregateCatalog = new AggregateCatalog() {
                Catalogs = {
                  new DirectoryCatalog(codebase, "*PowerWizard*.dll")
               }
            };

            // The container is local to the constructor and is not kept; the imported parts stay
            // reachable only through the filled properties.
            CompositionContainer _container = new CompositionContainer(aggregateCatalog);

            _container.ComposeParts(this);
        }

    }
}
