// The start: does the host's part for the plug-in, with the stand-in host models of stubs/S4.Plugin.
// Builds a LARA line array, finds the plug-in's classes as a host does, injects the models and shows the panel.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using S4.Plugin;
using S4.Plugin.Host;
using S4.Plugin.LineArrayMechanics;
using S4.Plugin.LineArraySuspension_v02;
using S4.Plugin.Persistence;
using S4.Plugin.PositionOrientation;
using S4.Plugin.SecondaryProperties;
using S4.Plugin.SystemDefinitionFilterData;
using S4.Plugin.Units;
using S4.Plugin.VDSP.ChangeOutCountOp;
using S4.Plugin.VirtualDSP.OutputFilters;

namespace MiriTec.Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // the host's models: the bumper, eight LARA opening by one degree each, two LARA-SUB
            LineArray lineArray = new LineArray();
            lineArray.Items.Add(new Element("AX-LARA", 0));
            for (int i = 0; i < 8; i++)
                lineArray.Items.Add(new Element("LARA", (i + 1) * Math.PI / 180));
            lineArray.Items.Add(new Element("LARA-SUB", 0));
            lineArray.Items.Add(new Element("LARA-SUB", 0));
            Suspension suspension = new Suspension();
            suspension.Pinpoints.Add(new Pinpoint(1));
            suspension.Pinpoints.Add(new Pinpoint(16));
            double tilt = -3 * Math.PI / 180;
            // Rotation by tilt about Y as a unit quaternion; GetAngleFromQuaternion computes
            // asin(2·W·Y) = asin(sin tilt), so the plug-in reads back -3°.
            Placement placement = new Placement { Orientation = new Orientation { Y = Math.Sin(tilt / 2), W = Math.Cos(tilt / 2) } };
            // 31 frequencies a third of an octave apart from 20 Hz: i = 3 gives 40 Hz, i = 30
            // gives 20·2^10 = 20480 Hz.
            SystemFilterData filterData = new SystemFilterData(Enumerable.Range(0, 31).Select(i => 20 * Math.Pow(2, i / 3.0)));
            OutputFilters outputs = new OutputFilters();

            // find the plug-in's classes as the host does
            Assembly plugin = Assembly.Load("MiriTec");
            // Takes the first type of the plug-in assembly that implements each interface; First
            // throws if there is none.
            IPluginInfo info = (IPluginInfo)Activator.CreateInstance(plugin.GetTypes().First(t => typeof(IPluginInfo).IsAssignableFrom(t)));
            IPluginInstance instance = (IPluginInstance)Activator.CreateInstance(plugin.GetTypes().First(t => typeof(IPluginInstance).IsAssignableFrom(t)));
            // The host offers the PluginModuleId ids declared on types of the interface assembly;
            // types without the attribute yield null and are dropped.
            string[] offered = typeof(IPluginInfo).Assembly.GetTypes()
                .Select(t => t.GetCustomAttribute<PluginModuleIdAttribute>()?.Id).Where(id => id != null).ToArray();
            string[] missing = info.MandatoryPluginModules.Except(offered).ToArray();
            // A mandatory module the host lacks stops the run before any model is injected.
            if (missing.Any())
            {
                Console.WriteLine("The host does not offer: " + string.Join(", ", missing));
                return;
            }

            // The same OutputFilters object serves as both the output filter and the output
            // channel model.
            instance.InjectModel<ISystemDefinitionFilterData>(filterData);
            instance.InjectModel<IOutputFilterAccess>(outputs);
            instance.InjectModel<IUnitSystem>(new UnitSystem());
            instance.InjectModel<IOutputChannelsAccess>(outputs);
            instance.InjectModel<ILineArrayMechanics>(lineArray);
            instance.InjectModel<ILineArraySuspension_v02>(suspension);
            instance.InjectModel<IPositionOrientation>(placement);
            // These are requested as a host would, but the results are not kept.
            instance.GetModel<IPersistentData>();
            ISecondaryPropertiesController controller = instance.CreateController<ISecondaryPropertiesController>();
            instance.GetOperation<IChangeOutputsOperation>();

            Window window = new Window { Title = controller.Title, Content = controller.GetWpfView(), Width = 480, Height = 640 };
            // Raised before the window runs; SetFilter calls recorded up to here are printed and
            // counted next.
            placement.RaisePositionChanged();
            int printed = printFilters(outputs, 0);
            new Application().Run(window);
            // Skipping the first count prints only the calls made while the window was open.
            printFilters(outputs, printed);
        }

        /// <summary>
        /// Prints the SetFilter calls that the host recorded since the given one, and returns their count
        /// </summary>
        private static int printFilters(OutputFilters outputs, int from)
        {
            foreach (var call in outputs.Calls.Skip(from))
            {
                // Index of the first frequency at or above 1 kHz: with the 31 frequencies above it
                // is 17 (20·2^(17/3) ≈ 1016 Hz); FindIndex gives -1 if none reaches 1 kHz.
                int at1k = call.Value.Frequencies.ToList().FindIndex(f => f >= 1000);
                Console.WriteLine($"SetFilter(channel {call.Key}): {call.Value.Values.Count} points, {20 * Math.Log10(call.Value.Values[at1k].Magnitude):F2} dB at 1 kHz");
            }
            // The total count rather than the number printed, so passing it back skips everything
            // already printed.
            return outputs.Calls.Count;
        }
    }
}
