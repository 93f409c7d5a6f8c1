// Stand-in for the host program's side: plain models that hold settable state, raise their events on request
// and record what the plug-in sets. The example does the host's part with them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using S4.Plugin.LineArrayMechanics;
using S4.Plugin.LineArraySuspension_v02;
using S4.Plugin.PositionOrientation;
using S4.Plugin.SystemDefinitionFilterData;
using S4.Plugin.TransferFunction;
using S4.Plugin.Units;
using S4.Plugin.VirtualDSP.OutputFilters;

namespace S4.Plugin.Host
{
    public class Element : IElement
    {
        public Element(string label, double angleToNextElement)
        {
            Label = label;
            TypeId = label;
            AngleToNextElement = angleToNextElement;
        }
        public string Label { get; set; }
        public string TypeId { get; set; }
        public double? AngleToNextElement { get; set; }
        public event Action AngleChanged;
        public void RaiseAngleChanged() => AngleChanged?.Invoke();
    }

    public class LineArray : ILineArrayMechanics
    {
        public List<Element> Items { get; } = new List<Element>();
        public IEnumerable<IElement> Elements => Items;
        public event Action ElementsChanged;
        public void RaiseElementsChanged() => ElementsChanged?.Invoke();
    }

    public class Suspension : ILineArraySuspension_v02
    {
        public List<Pinpoint> Pinpoints { get; } = new List<Pinpoint>();
        public IEnumerable<Pinpoint> SelectedPinpoints => Pinpoints;
        public event Action SelectedPinpointsChanged;
        public void RaiseSelectedPinpointsChanged() => SelectedPinpointsChanged?.Invoke();
    }

    public class Placement : IPositionOrientation
    {
        public Orientation Orientation { get; set; } = new Orientation { W = 1 };
        public event Action OrientationChanged;
        public event Action PositionChanged;
        public void RaiseOrientationChanged() => OrientationChanged?.Invoke();
        public void RaisePositionChanged() => PositionChanged?.Invoke();
    }

    /// <summary>System filter data of one set with one flat filter over the host's frequency list</summary>
    public class SystemFilterData : ISystemDefinitionFilterData, IFilterSet, IFilter, ITransferFunction
    {
        public SystemFilterData(IEnumerable<double> frequencies)
        {
            Frequencies = frequencies.ToList();
            Values = Frequencies.Select(f => Complex.One).ToList();
        }
        public IEnumerable<IFilterSet> FilterSets => new[] { this };
        public IEnumerable<IFilter> Filters => new[] { this };
        public ITransferFunction TransferFunction => this;
        public IReadOnlyList<double> Frequencies { get; }
        public IReadOnlyList<Complex> Values { get; }
    }

    /// <summary>Output channels whose filters the plug-in sets: records each SetFilter</summary>
    public class OutputFilters : IOutputFilterAccess, IOutputChannelsAccess
    {
        public List<KeyValuePair<int, ITransferFunction>> Calls { get; } = new List<KeyValuePair<int, ITransferFunction>>();
        public void SetFilter(int channel, ITransferFunction transferFunction)
        {
            Calls.Add(new KeyValuePair<int, ITransferFunction>(channel, transferFunction));
        }
    }

    public class UnitSystem : IUnitSystem
    {
    }
}
