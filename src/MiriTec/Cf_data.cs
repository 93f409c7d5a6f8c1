using System;
using System.Collections.Generic;
using System.Numerics;

namespace MiriTec
{
    /// <summary>
    /// z^-1 and z^-2 on the unit circle at each frequency, for the second order sections (fs = 96 kHz)
    /// </summary>
    public class Cf_data
    {
        public Complex[] z_m1 { get; set; }
        public Complex[] z_m2 { get; set; }

        public Cf_data(List<double> frequencies)
        {
            const int fs = 96000;
            z_m1 = new Complex[frequencies.Count];
            z_m2 = new Complex[frequencies.Count];
            for (int n = 0; n < frequencies.Count; n++)
            {
                // For example, 1 kHz gives w = 2π·1000/96000 ≈ 0.0654 rad. fs must equal the rate
                // used in CSos.
                double w = 2 * Math.PI * frequencies[n] / fs;
                z_m1[n] = Complex.FromPolarCoordinates(1, -w);
                z_m2[n] = Complex.FromPolarCoordinates(1, -2 * w);
            }
        }
    }
}
