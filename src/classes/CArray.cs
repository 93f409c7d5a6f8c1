/*
 * Models a flown line array: a bumper plus an ordered list of devices, built from host cabinets or
 * from a stored ArrayStruct and turned back into one with GetArrayStruct. Bumper and device
 * dimensions and weights come from CDBAccess records, semicolon-separated strings indexed by the
 * Speaker_T and Bumper_T enums. checkFlown walks from the bumper down the device chain,
 * accumulating angles and offsets to find the overall centre of gravity, then splits the total
 * weight between the two selected pins and sets Viable when both loads reach viabilityRate percent
 * of the total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiriTec.classes;
using static MiriTec.classes.CDBAccess;

namespace MiriTec
{
    [Serializable]
    public class CArray
    {
        CBumper _bumper;
        List<CDevice> _devices;
        string _name;
        ArrayType _arrayType;
        private AtmosStruct _atmospreset;

        public CBumper Bumper
        {
            get
            {
                return _bumper;
            }
            set
            {
                _bumper = value;
            }
        }
        public List<CDevice> Devices
        {
            get
            {
                return _devices;
            }
            set
            {
                _devices = value;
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
        public ArrayType ArrayType
        {
            get
            {
                return _arrayType;
            }
            set
            {
                _arrayType = value;
            }
        }
        public int SubPosition { set; get; }
        public AtmosStruct AtmosPreset
        {
            get { return _atmospreset; }
            set { _atmospreset = value; }
        }

        public FilterStruct[] globalFilters { get; set; }
        public FilterStruct[] subFilters { get; set; }

        public bool hasAtmos { get; set; }
        public CDBAccess dBAccess { get; set; }
        float _weightP1 = 0.0f;
        float _weightP2 = 0.0f;
        bool _viable = false;
        /// <summary>
        /// Minimum share of the total weight, in percent, that each pin must carry; with 5 and a
        /// total of 200, each pin needs at least 10.
        /// </summary>
        public int viabilityRate = 5;
        /// <summary>
        /// Builds devices only, skipping the first cabinet and any cabinet without a device record;
        /// Bumper stays null and checkFlown is not run, so GetArrayStruct and checkFlown need a
        /// Bumper assigned first.
        /// </summary>
        public CArray(Cabinet[] cabinets)
        {
            dBAccess = new CDBAccess();
            _devices = new List<CDevice>();
            SubPosition = -1;

            foreach (Cabinet _cabinet in cabinets.Skip(1))
            {
                String record_dev = dBAccess.getDeviceRecord(_cabinet.cabinetName);
                if (record_dev != null) _devices.Add(new CDevice(record_dev));
            }

        }
        /// <summary>
        /// Restores an array from a preset and then runs checkFlown, so WeightP1, WeightP2 and
        /// Viable match the preset's bumper and devices once construction ends.
        /// </summary>
        public CArray(ArrayStruct arrayPreset)
        {
            dBAccess = new CDBAccess();
            ArrayType = arrayPreset.arrayType;
            Bumper = new CBumper(arrayPreset.bumperStruct);
            Devices = new List<CDevice>();

            foreach (var device in arrayPreset.devices)
            {
                var deviceValues = dBAccess.getDeviceRecord((int)device.deviceSerie).Split(';');
                FilterStruct[] deviceFilters;
                // Devices with isArray set get the preset's global filters, all others its sub
                // filters.
                if (device.isArray)
                {
                    deviceFilters = arrayPreset.globalFilters;
                }
                else
                {
                    deviceFilters = arrayPreset.subFilters;
                }

                Devices.Add(new CDevice(device, arrayPreset.atmosStruct, deviceFilters));
            }
            this.globalFilters = arrayPreset.globalFilters;
            this.subFilters = arrayPreset.subFilters;
            this.hasAtmos = arrayPreset.hasAtmos;
            AtmosPreset = arrayPreset.atmosStruct;
            SubPosition = -1;
            WeightP1 = 0;
            WeightP2 = 0;
            checkFlown();
        }

        /// <summary>
        /// Updates the type and, only when the device counts match, each existing device in place
        /// from the preset entry at its position. Any exception is written to the console and
        /// swallowed, so changes made before it stay applied.
        /// </summary>
        public void setArrayStruct(ArrayStruct arrayPreset)
        {
            try
            {
                ArrayType = arrayPreset.arrayType;
                if (Devices.Count() == arrayPreset.devices.Count())
                    foreach (var device in Devices)
                    {
                        device.setDeviceStruct(arrayPreset.devices[Devices.IndexOf(device)], arrayPreset.atmosStruct);
                    }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public ArrayStruct GetArrayStruct()
        {
            var _arrayPreset = new ArrayStruct();
            _arrayPreset.arrayType = ArrayType;
            _arrayPreset.devices = Devices.Select(d => d.getDeviceStruct()).ToArray();
            // Recomputed from the devices rather than taken from the stored hasAtmos property.
            _arrayPreset.hasAtmos = HasAtmos();
            _arrayPreset.bumperStruct = Bumper.GetBumperStruct();
            _arrayPreset.atmosStruct = AtmosPreset;
            _arrayPreset.globalFilters = globalFilters;
            _arrayPreset.subFilters = subFilters;
            return _arrayPreset;
        }

        /// <summary>
        /// Also stores the index of the first LARA, SARA or MARA sub in SubPosition, or -1 when
        /// there is none.
        /// </summary>
        public bool HasSubs()
        {
            SubPosition = _devices.FindIndex(d => d.deviceSerie == DeviceSerie.DEVICE_LARA_SUB ||
                                                    d.deviceSerie == DeviceSerie.DEVICE_SARA_SUB ||
                                                    d.deviceSerie == DeviceSerie.DEVICE_MARA_SUB);
            return SubPosition > -1;
        }

        public bool HasAtmos()
        {
            return _devices.FindIndex(d => d.hasAtmos) > -1;
        }

        public bool HasThrow()
        {
            return _devices.FindIndex(d => d.hasThrow) > -1;
        }

        public float WeightP1
        {
            get { return _weightP1; }
            set { _weightP1 = value; }
        }
        public float WeightP2
        {
            get { return _weightP2; }
            set { _weightP2 = value; }
        }
        public bool Viable
        {
            get { return _viable; }
            set { _viable = value; }
        }

        /// <summary>
        /// Returns 2·acos(w) in degrees, the rotation angle of a unit quaternion with scalar part
        /// w; e.g. w = 1 gives 0 and w = 0 gives 180, while w outside [-1, 1] yields NaN.
        /// </summary>
        public static double GetAngleX(double w, double x, double y, double z)
        {
            double angle = 2.0 * Math.Acos(w);
            return angle * (180.0 / Math.PI);  // Convert radians to degrees
        }

        public void checkFlown()
        {

            // Nothing is computed unless pin-point mode is on and both pins are selected (-1
            // meaning none); WeightP1, WeightP2 and Viable then keep their previous values.
            if (!(this.Bumper.pinpoint && Bumper.SelectedPins[1] != -1 && Bumper.SelectedPins[0] != -1))
                return;

            float[] originPinPoint = pinPointDistance(0);
            float[] endPinPoint = pinPointDistance(1);
            float distance = Math.Abs(endPinPoint[0] - originPinPoint[0]);
            float[] cgArray = new float[2];
            float[] acum_cg = new float[2];

            float angle_acum = Bumper.angle;
            float dev_weight = 0.0f;
            float total_weight = 0.0f;
            float[] xyW = new float[2];

            // The bumper is the first mass: its weight times its centre-of-gravity offset, rotated
            // by the bumper angle, seeds the weighted sums.
            dev_weight = float.Parse(dBAccess.getBumperRecord(Bumper.Type).Split(';')[(int)Bumper_T.Weight_d]);
            acum_cg = cmFromOrigin(-1, angle_acum);
            total_weight = total_weight + dev_weight;
            xyW[0] = dev_weight * acum_cg[0];
            xyW[1] = dev_weight * acum_cg[1];
            float[] xyWtotal = new float[] { xyW[0], xyW[1] };



            for (int index = 0; index < Devices.Count(); index++)
            {
                dev_weight = float.Parse(dBAccess.getDeviceRecord((int)Devices[index].deviceSerie).Split(';')[(int)Speaker_T.Weight]);
                //generate gx and g y of next devices
                float[] originFromPre = originFromPrevious(index, angle_acum);
                angle_acum = angle_acum + Devices[index].angle;
                float[] acum_cg_new = cmFromOrigin(index, angle_acum);
                // cgArray tracks this device's origin as the sum of all link offsets so far;
                // acum_cg adds the device's centre-of-gravity offset to it.
                cgArray[0] = cgArray[0] + originFromPre[0];
                cgArray[1] = cgArray[1] + originFromPre[1];
                acum_cg[0] = cgArray[0] + acum_cg_new[0];
                acum_cg[1] = cgArray[1] + acum_cg_new[1];

                xyW = new float[] { dev_weight * acum_cg[0], dev_weight * acum_cg[1] };
                total_weight = total_weight + dev_weight;
                xyWtotal[0] = xyWtotal[0] + xyW[0];
                xyWtotal[1] = xyWtotal[1] + xyW[1];
            }

            float[] cgTotalArray = new float[] { xyWtotal[0] / total_weight, xyWtotal[1] / total_weight };

            WeightP2 = total_weight * (cgTotalArray[0] - originPinPoint[0]) / Math.Abs(endPinPoint[0] - originPinPoint[0]);

            // Lever rule between the two pins, ordered by x, with WeightP1 always the load on
            // SelectedPins[0]: each pin carries weight in proportion to the centre of gravity's
            // distance from the other pin. E.g. total 100, pins at x 0 and 10, centre at x 3 gives
            // WeightP1 70 and WeightP2 30.
            if (originPinPoint[0] < endPinPoint[0])
            {
                WeightP1 = total_weight * (endPinPoint[0] - cgTotalArray[0]) / distance;
                WeightP2 = total_weight * (cgTotalArray[0] - originPinPoint[0]) / distance;
            }
            else
            {
                WeightP1 = total_weight * (cgTotalArray[0] - endPinPoint[0]) / distance;
                WeightP2 = total_weight * (originPinPoint[0] - cgTotalArray[0]) / distance;
            }



            Viable = false;
            float rate = total_weight * viabilityRate / 100.0f;
            // Both pin loads must reach rate; in the example above with viabilityRate 5, rate is 5
            // and Viable is true.
            Viable = WeightP1 < rate ? false : WeightP2 < rate ? false : true;

        }

        /// <summary>
        /// Position of a selected pin along the bumper: the pin record's Y value rotated by the
        /// bumper angle with y flipped, so angle 0 gives (pin, 0) and angle 90 gives (0, -pin).
        /// </summary>
        private float[] pinPointDistance(int idxPinPoint)
        {
            float[] distance = new float[2];
            float pin = float.Parse(dBAccess.getPinPointRecord(Bumper.Type, Bumper.SelectedPins[idxPinPoint].ToString())[(int)Pinpoint_T.Y]);
            float angle_rad = RadiansToDegreesConverter.ToRadians(Bumper.angle);
            distance[0] = (float)Math.Cos(angle_rad) * pin;
            distance[1] = (float)Math.Sin(angle_rad) * pin * -1;
            return distance;
        }

        /// <summary>
        /// Offset from the previous element to this device's origin: the bumper's Distance_X/Y for
        /// the first device, otherwise the previous device's Rear_X/Y.
        /// </summary>
        private float[] originFromPrevious(int idxDevice, float angle)
        {
            float x_prev = 0, y_prev = 0;
            if (idxDevice == 0)
            {
                x_prev = float.Parse(dBAccess.getBumperRecord(Bumper.Type).Split(';')[(int)Bumper_T.Distance_X]);
                y_prev = float.Parse(dBAccess.getBumperRecord(Bumper.Type).Split(';')[(int)Bumper_T.Distance_Y]);

            }
            else
            {
                x_prev = float.Parse(dBAccess.getDeviceRecord((int)Devices[idxDevice - 1].deviceSerie).Split(';')[(int)Speaker_T.Rear_X]);
                y_prev = float.Parse(dBAccess.getDeviceRecord((int)Devices[idxDevice - 1].deviceSerie).Split(';')[(int)Speaker_T.Rear_Y]);

            }

            angle = RadiansToDegreesConverter.ToRadians(angle);
            angle = angle * -1;
            float dist = (float)System.Math.Sqrt(System.Math.Pow(x_prev, 2) + System.Math.Pow(y_prev, 2));
            // The offset becomes a length and a base angle, the negated tilt is added and the
            // vector is rebuilt with y flipped; because of Abs only the magnitudes of the stored
            // components count. E.g. x 3, y 4 at angle 90 gives length 5, angle 53.13° − 90°, so
            // (4, 3).
            double angleDist = System.Math.Atan(System.Math.Abs(y_prev / x_prev)) + angle;
            float x = (float)(dist * System.Math.Cos(angleDist));
            float y = (float)(dist * System.Math.Sin(angleDist)) * -1;

            return new float[] { x, y };

        }


        /// <summary>
        /// Same rotation as originFromPrevious, applied to a centre-of-gravity offset: the device's
        /// Weight_X/Y, or the bumper's when idxDevice is -1.
        /// </summary>
        private float[] cmFromOrigin(int idxDevice, float angle)
        {
            float x_prev = 0, y_prev = 0;
            if (idxDevice > -1)
            {
                x_prev = float.Parse(dBAccess.getDeviceRecord((int)Devices[idxDevice].deviceSerie).Split(';')[(int)Speaker_T.Weight_X]);
                y_prev = float.Parse(dBAccess.getDeviceRecord((int)Devices[idxDevice].deviceSerie).Split(';')[(int)Speaker_T.Weight_Y]);
            }
            else
            {
                x_prev = float.Parse(dBAccess.getBumperRecord(Bumper.Type).Split(';')[(int)Bumper_T.Weight_X]);
                y_prev = float.Parse(dBAccess.getBumperRecord(Bumper.Type).Split(';')[(int)Bumper_T.Weight_Y]);
            }

            angle = RadiansToDegreesConverter.ToRadians(angle);
            angle = angle * -1;
            float dist = (float)System.Math.Sqrt(System.Math.Pow(x_prev, 2) + System.Math.Pow(y_prev, 2));
            double angleDist = System.Math.Atan(System.Math.Abs(y_prev / x_prev)) + angle;
            float x = (float)(dist * System.Math.Cos(angleDist));
            float y = (float)(dist * System.Math.Sin(angleDist)) * -1;

            return new float[] { x, y };

        }
    }
}
