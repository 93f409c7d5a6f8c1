/*
 * Checks the response of a single second order section over a small frequency list, and the tilt
 * angle read from a quaternion.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Xunit;

namespace MiriTec.Tests
{
    public class FilterEngineTests
    {
        private static double dB(Complex value) => 20 * Math.Log10(value.Magnitude);

        /// <summary>
        /// Cf_data places each frequency on the unit circle at 96 kHz; for example, 1 kHz gives w =
        /// 2π·1000/96000 ≈ 0.0654 rad. The +6 dB parametric at 1 kHz must give 6 dB there and about
        /// 0 dB at 20 Hz and 20 kHz.
        /// </summary>
        [Fact]
        public void SectionAppliedOverTheFrequenciesGivesItsGain()
        {
            List<double> frequencies = new List<double> { 20, 1000, 20000 };
            Cf_data f_data = new Cf_data(frequencies);

            Complex[] peq = new CSos(EQType.PEQ_PARAMETRIC, 1000, 6, 2).TF_SOS_Apply(f_data, new[] { Complex.One, Complex.One, Complex.One });
            Complex[] values = { new Complex(0.5, 0.1), new Complex(2, -1), Complex.ImaginaryOne };
            // The values are cloned before being passed to the section, so that the later Equal
            // compares the section's output with inputs it could not have changed. Bypass must
            // give back arbitrary complex values unchanged.
            Complex[] bypass = new CSos(EQType.PEQ_SOS_BYPASS, 1000, 6, 2).TF_SOS_Apply(f_data, (Complex[])values.Clone());

            Assert.Equal(6, dB(peq[1]), 1);
            Assert.Equal(0, dB(peq[0]), 1);
            Assert.Equal(0, dB(peq[2]), 1);
            Assert.Equal(values, bypass);
        }

        [Fact]
        public void TiltIsTheRotationAboutTheHorizontalAxisAcrossTheFront()
        {
            // For a rotation by θ about Y, q = (0, sin θ/2, 0, cos θ/2), so 2(W·Y − X·Z) = sin θ
            // and Asin returns θ, here −7.5°. A rotation about Z has X = Y = 0, which gives 0.
            Quaternion tilted = Quaternion.CreateFromAxisAngle(Vector3.UnitY, RadiansToDegreesConverter.ToRadians(-7.5f));

            Assert.Equal(-7.5f, RadiansToDegreesConverter.GetAngleFromQuaternion(tilted), 3);
            Assert.Equal(0f, RadiansToDegreesConverter.GetAngleFromQuaternion(Quaternion.CreateFromAxisAngle(Vector3.UnitZ, 1)), 3);
        }
    }
}
