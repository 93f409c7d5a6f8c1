// Stand-in for the host's plug-in API (S4.Plugin.*): only the types and members that the plug-in calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Numerics;

namespace S4.Plugin
{
    public interface IPluginInfo
    {
        IEnumerable<string> MandatoryPluginModules { get; }
        IEnumerable<string> OptionalPluginModules { get; }
    }

    public interface IPluginInstance : IDisposable
    {
        void InjectModel<T>(T model) where T : class;
        T GetModel<T>() where T : class;
        T GetOperation<T>() where T : class;
        T CreateGui<T>() where T : class;
        T CreateController<T>() where T : class;
    }

    [AttributeUsage(AttributeTargets.Interface)]
    public class PluginModuleIdAttribute : Attribute
    {
        public PluginModuleIdAttribute(string id) { Id = id; }
        public string Id { get; }
    }
}

namespace S4.Plugin.SecondaryProperties
{
    [PluginModuleId("S4.SecondaryProperties")]
    public interface ISecondaryPropertiesController
    {
        string Title { get; }
        UiFramework SupportedFrameworks { get; }
        object GetWpfView();
        object GetFormsView();
        void Redo();
    }

    public enum UiFramework { WPF }
}

namespace S4.Plugin.TransferFunction
{
    public interface ITransferFunction
    {
        IReadOnlyList<double> Frequencies { get; }
        IReadOnlyList<Complex> Values { get; }
    }
}

namespace S4.Plugin.SystemDefinitionFilterData
{
    [PluginModuleId("S4.SystemDefinitionFilterData")]
    public interface ISystemDefinitionFilterData
    {
        IEnumerable<IFilterSet> FilterSets { get; }
    }

    public interface IFilterSet
    {
        IEnumerable<IFilter> Filters { get; }
    }

    public interface IFilter
    {
        TransferFunction.ITransferFunction TransferFunction { get; }
    }
}

namespace S4.Plugin.VirtualDSP.OutputFilters
{
    [PluginModuleId("S4.VirtualDSP.OutputFilterAccess")]
    public interface IOutputFilterAccess
    {
        void SetFilter(int channel, TransferFunction.ITransferFunction transferFunction);
    }

    [PluginModuleId("S4.VirtualDSP.OutputChannelsAccess")]
    public interface IOutputChannelsAccess
    {
    }
}

namespace S4.Plugin.Units
{
    [PluginModuleId("S4.Units")]
    public interface IUnitSystem
    {
    }
}

namespace S4.Plugin.LineArrayMechanics
{
    [PluginModuleId("S4.LineArrayMechanics")]
    public interface ILineArrayMechanics
    {
        IEnumerable<IElement> Elements { get; }
        event Action ElementsChanged;
    }

    public interface IElement
    {
        string Label { get; }
        string TypeId { get; }
        /// <summary>Angle to the next element, in radians</summary>
        double? AngleToNextElement { get; }
        event Action AngleChanged;
    }
}

namespace S4.Plugin.LineArraySuspension_v02
{
    [PluginModuleId("S4.LineArraySuspension_v02")]
    public interface ILineArraySuspension_v02
    {
        IEnumerable<Pinpoint> SelectedPinpoints { get; }
        event Action SelectedPinpointsChanged;
    }

    public class Pinpoint
    {
        public Pinpoint(int id) { Id = id; }
        public int Id { get; }
    }
}

namespace S4.Plugin.PositionOrientation
{
    [PluginModuleId("S4.PositionOrientation")]
    public interface IPositionOrientation
    {
        Orientation Orientation { get; }
        event Action OrientationChanged;
        event Action PositionChanged;
    }

    /// <summary>Orientation as a quaternion</summary>
    public struct Orientation
    {
        public double X, Y, Z, W;
    }
}

namespace S4.Plugin.Persistence
{
    /// <summary>Plug-in data that the host keeps in its project; PropertyChanged tells the host that they changed</summary>
    [PluginModuleId("S4.Persistence")]
    public interface IPersistentData : INotifyPropertyChanged
    {
        /// <summary>Writes the data into the host's project stream</summary>
        void Save(Stream stream);
        /// <summary>Reads the data back when the host opens the project</summary>
        void Load(Stream stream);
    }
}

namespace S4.Plugin.VDSP.ChangeOutCountOp
{
    [PluginModuleId("S4.VDSP.ChangeOutputCount")]
    public interface IChangeOutputsOperation
    {
        void PerformActionsBeforeChange();
        void PerformActionsAfterChange();
    }
}
