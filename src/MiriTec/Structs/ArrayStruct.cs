using System;

namespace MiriTec
{
    [Serializable]
    /// <summary>
    /// Preset of the whole line array, kept in the host's project
    /// </summary>
    public struct ArrayStruct
    {
        public ArrayType arrayType;
        public DeviceStruct[] devices;
        public bool hasAtmos;
        public BumperStruct bumperStruct;
        public AtmosStruct atmosStruct;
        public FilterStruct[] globalFilters;
        public FilterStruct[] subFilters;
    }

    [Serializable]
    /// <summary>
    /// Preset of one cabinet of the array (one output channel)
    /// </summary>
    public struct DeviceStruct
    {
        public string cabinetName;
        public DeviceSerie deviceSerie;
        public bool hasAtmos;
        public bool isArray;
        public bool hasNU;
        public bool hasThrow;
        public float angle;
        public int selectedDistance;
        public int selectedThrow;
        public FilterStruct[] filters;
    }

    [Serializable]
    /// <summary>
    /// Preset of the bumper, the first element of the array
    /// </summary>
    public struct BumperStruct
    {
        public BumperType bumperType;
        public ArrayType ArrayType;
        public string name;
        public float angle;
        public int numPins;
        public bool reverse;
        public bool pinpoint;
        public int[] SelectedPins;
    }

    [Serializable]
    /// <summary>
    /// Filter of a filter group and its selected option
    /// </summary>
    public struct FilterStruct
    {
        public FilterType filterType;
        public int selectedOption;
    }

    /// <summary>
    /// Name and model of an element of the array
    /// </summary>
    public struct Cabinet
    {
        public string cabinetName;
        public string model;
    }

    public enum DeviceSerie : ushort
    {
        DEVICE_LARA = 0,
        DEVICE_LARA_SUB = 1,
        DEVICE_SARA_SUB = 2,
        DEVICE_MARA_SUB = 3,
        DEVICE_EVENT_30A = 4
    }

    public enum FilterType
    {
        NUMBER_OF_UNITS = 0,
        CONTOUR = 1,
        CROSSOVER = 2
    }

    public enum BumperType : ushort
    {
        AX_LARA_P1 = 0,
        AX_SARA_P1 = 1,
        AX_MARA_P1 = 2,
        AX_EV30 = 3
    }

    public enum ArrayType : ushort
    {
        ARRAY_TYPE_LARA = 0,
        ARRAY_TYPE_SARA = 1,
        ARRAT_TYPE_MARA = 2,
        ARRAY_TYPE_EVENT_30A = 3
    }

    /// <summary>
    /// Second order section types (the filter table stores their numbers)
    /// </summary>
    public enum EQType
    {
        PEQ_SOS_BYPASS = 0,
        PEQ_PARAMETRIC = 1,
        PEQ_SHELVLOW_1 = 2,
        PEQ_SHELVLOW_2 = 3,
        PEQ_SHELVHIGH_1 = 4,
        PEQ_SHELVHIGH_2 = 5,
        PEQ_LOWPASS_1 = 6,
        PEQ_LOWPASS_2 = 7,
        PEQ_HIGHPASS_1 = 8,
        PEQ_HIGHPASS_2 = 9,
        PEQ_ALLPASS_1 = 10,
        PEQ_ALLPASS_2 = 11,
        PEQ_BANDPASS = 12,
        PEQ_STOPBAND = 13
    }
}
