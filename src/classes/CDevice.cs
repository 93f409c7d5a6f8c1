/*
 * Holds one cabinet's settings and computes the response of its channel. A device is built either
 * from a Devices table record, with its serie's default filters and atmos preset, or from a stored
 * DeviceStruct; getDeviceStruct turns it back into one. getTransferFunction looks up in the
 * cabinet database the sections of each selected filter option, plus those of the throw when the
 * device has one, and multiplies them into the response. It can then apply the atmospheric
 * correction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MiriTec.classes;

namespace MiriTec
{
    /// <summary>
    /// One cabinet of the array and its output channel
    /// </summary>
    [Serializable]
    public class CDevice
    {
        public DeviceSerie deviceSerie { get; set; }
        public string cabinetName { get; set; }
        public bool hasAtmos { get; set; }
        public bool isArray { get; set; }
        public bool hasNU { get; set; }
        public bool hasThrow { get; set; }
        public float angle { get; set; }
        public int selectedDistance { get; set; }
        public int selectedThrow { get; set; }
        public FilterStruct[] filters { get; set; }
        /// <summary>
        /// Used only for the correction; getDeviceStruct does not return it.
        /// </summary>
        private AtmosStruct atmos;

        /// <summary>
        /// Device from a record of the Devices table, with the default filters of its serie
        /// </summary>
        public CDevice(string record)
        {
            string[] v = record.Split(';');
            DeviceSerie serie = (DeviceSerie)int.Parse(v[0]);
            // A flag is set when its field is "1"; angle, distance and throw start at 0.
            setDeviceStruct(new DeviceStruct
            {
                deviceSerie = serie,
                cabinetName = v[1],
                hasAtmos = v[3] == "1",
                isArray = v[13] == "1",
                hasNU = v[14] == "1",
                hasThrow = v[15] == "1",
                filters = PresetOperations.getDefaultFilters(serie)
            }, PresetOperations.getDefaultAtmosPreset());
        }

        public CDevice(DeviceStruct device, AtmosStruct atmos, FilterStruct[] filters)
        {
            setDeviceStruct(device, atmos);
            // The filters argument replaces those in device.
            this.filters = filters;
        }

        public void setDeviceStruct(DeviceStruct device, AtmosStruct atmos)
        {
            deviceSerie = device.deviceSerie;
            cabinetName = device.cabinetName;
            hasAtmos = device.hasAtmos;
            isArray = device.isArray;
            hasNU = device.hasNU;
            hasThrow = device.hasThrow;
            angle = device.angle;
            selectedDistance = device.selectedDistance;
            selectedThrow = device.selectedThrow;
            // The array is shared, not copied, so FilterListViewModel can give one array to every
            // device of a group.
            filters = device.filters;
            this.atmos = atmos;
        }

        public DeviceStruct getDeviceStruct()
        {
            return new DeviceStruct
            {
                deviceSerie = deviceSerie,
                cabinetName = cabinetName,
                hasAtmos = hasAtmos,
                isArray = isArray,
                hasNU = hasNU,
                hasThrow = hasThrow,
                angle = angle,
                selectedDistance = selectedDistance,
                selectedThrow = selectedThrow,
                filters = filters
            };
        }

        public bool isSub()
        {
            // Every device that is not an array cabinet counts as a sub.
            return !isArray;
        }

        /// <summary>
        /// Transfer function of the channel: the sections of the selected filter options and of the throw, times the atmospheric correction
        /// </summary>
        public Complex[] getTransferFunction(List<double> frequencies)
        {
            CDBAccess dbAccess = new CDBAccess();
            Cf_data f_data = new Cf_data(frequencies);
            // Starts at 1 for every frequency; each section then multiplies its response in,
            // filter sections in filter order first, then the throw.
            Complex[] values = frequencies.Select(f => Complex.One).ToArray();
            List<CSos> sections = filters.SelectMany(f => dbAccess.getFilterSections(deviceSerie, f.filterType, f.selectedOption)).ToList();
            if (hasThrow)
                sections.AddRange(dbAccess.getThrowSections(deviceSerie, selectedThrow));
            foreach (CSos sos in sections)
                values = sos.TF_SOS_Apply(f_data, values);

            if (hasAtmos && atmos.atmosEnabled)
            {
                // selectedDistance must be a valid index into atmosDistances.
                double distance = atmos.atmosDistances[selectedDistance];
                for (int n = 0; n < values.Length; n++)
                    values[n] *= Math.Pow(10, airAbsorption(frequencies[n]) * distance * atmos.CorrectionFactor / 100.0 / 20.0);
            }
            return values;
        }

        /// <summary>
        /// Air absorption in dB/m after ISO 9613-1, for the preset's temperature and humidity at standard pressure
        /// </summary>
        private double airAbsorption(double f)
        {
            // Converts temperature from °C to kelvin; h is the molar concentration of water vapour
            // from relative humidity, and frO and frN are the oxygen and nitrogen relaxation
            // frequencies.
            double T = atmos.Temperature + 273.15, T0 = 293.15;
            double h = atmos.Humidity * Math.Pow(10, -6.8346 * Math.Pow(273.16 / T, 1.261) + 4.6151);
            double frO = 24 + 4.04e4 * h * (0.02 + h) / (0.391 + h);
            double frN = Math.Pow(T / T0, -0.5) * (9 + 280 * h * Math.Exp(-4.170 * (Math.Pow(T / T0, -1.0 / 3) - 1)));
            // 8.686 = 20/ln 10 turns the attenuation from nepers into dB.
            return 8.686 * f * f * (1.84e-11 * Math.Sqrt(T / T0)
                + Math.Pow(T / T0, -2.5) * (0.01275 * Math.Exp(-2239.1 / T) / (frO + f * f / frO)
                                          + 0.1068 * Math.Exp(-3352.0 / T) / (frN + f * f / frN)));
        }
    }
}
