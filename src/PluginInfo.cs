/*
 * Tells the host which plug-in modules this plug-in needs, by turning each required module
 * interface into the id stored in its PluginModuleId attribute; no optional modules are requested.
 * The id list is rebuilt on every read of MandatoryPluginModules.
 */
using System;
using System.Collections.Generic;
using S4.Plugin;
using S4.Plugin.LineArrayMechanics;
using S4.Plugin.VirtualDSP.OutputFilters;
using S4.Plugin.VDSP.ChangeOutCountOp;
using S4.Plugin.PositionOrientation;
using S4.Plugin.LineArraySuspension_v02;
using S4.Plugin.Units;
using S4.Plugin.Persistence;
using S4.Plugin.SystemDefinitionFilterData;
using S4.Plugin.SecondaryProperties;

namespace myGll
{
    class PuglinInfo : IPluginInfo
    {
        public IEnumerable<string> MandatoryPluginModules
        {
            get
            {
                // Each entry is resolved at read time, so one interface without the attribute
                // makes the whole getter throw rather than return a shorter list.
                return new string[]{
                    GetId<ISecondaryPropertiesController>(),
                    GetId<ISystemDefinitionFilterData>(),
                    GetId<IOutputFilterAccess>(),
                    GetId<IOutputChannelsAccess>(),
                    GetId<ILineArrayMechanics>(),
                    GetId<IChangeOutputsOperation>(),
                    GetId<IPersistentData>(),
                    GetId<IUnitSystem>(),
                    GetId<ILineArraySuspension_v02>(),
                    GetId<S4.Plugin.PositionOrientation.IPositionOrientation>()
                };
            }
        }
        public IEnumerable<string> OptionalPluginModules
        {
            get
            {
                return new string[] { };
            }
        }
        private static string GetId<T>()
        {
            // A null result means the type carries no PluginModuleId attribute, and the check
            // below turns that into a NotSupportedException.
            var pmid = System.Attribute.GetCustomAttribute(typeof(T), typeof(PluginModuleIdAttribute)) as PluginModuleIdAttribute;
            if (null == pmid)
            {
                throw new NotSupportedException("Only types supported that have the 'PluginModuleId'-Attribute set.");
            }
            return pmid.Id;
        }
    }
}
