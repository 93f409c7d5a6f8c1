/*
 * Bumper configuration copied field by field from a BumperStruct and turned back into one by
 * GetBumperStruct; SelectedPins, pinpoint and angle are what CArray.checkFlown reads to place the
 * pins and tilt the device chain.
 */
#region Using Directives
using System;
#endregion
namespace MiriTec
{
    [Serializable]
    public class CBumper
    {
        BumperType _type;
        string _name;
        UInt16 _numPins;
        int[] _selectedPins;
        bool _reverse;

        public BumperType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public ushort NumPins
        {
            get
            {
                return _numPins;
            }
            set
            {
                _numPins = value;
            }
        }
        public int[] SelectedPins
        {
            get
            {
                return _selectedPins;
            }
            set
            {
                _selectedPins = value;
            }
        }

        public bool Reverse
        {
            get
            {
                return _reverse;
            }
            set
            {
                _reverse = value;
            }
        }
        public bool pinpoint { get; set; }
        public ArrayType arrayType { get; set; }
        /// <summary>
        /// Bumper tilt in degrees; CArray converts it to radians and uses it as the starting angle
        /// of the device chain.
        /// </summary>
        public float angle { set; get; }

        public CBumper(BumperStruct bumperPreset)
        {
            Type = bumperPreset.bumperType;
            Name = bumperPreset.name;
            NumPins = (UInt16)bumperPreset.numPins;
            Reverse = bumperPreset.reverse;
            arrayType = bumperPreset.ArrayType;
            // The array is shared, not copied, so the preset and this bumper see each other's
            // changes to pin entries; entries 0 and 1 hold the two chosen pins, -1 meaning none.
            SelectedPins = bumperPreset.SelectedPins;
            pinpoint = bumperPreset.pinpoint;
            angle = bumperPreset.angle;

        }
        public BumperStruct GetBumperStruct()
        {

            // Returns the same SelectedPins array reference, so the returned struct also shares it
            // with this bumper.
            return new BumperStruct
            {
                bumperType = Type,
                name = Name,
                numPins = NumPins,
                reverse = Reverse,
                ArrayType = arrayType,
                SelectedPins = SelectedPins,
                pinpoint = pinpoint,
                angle = angle
            };
        }
    }
}
