using System;
using System.Numerics;


namespace MiriTec
{
    /// <summary>
    /// Second order section filter
    /// </summary>
    public class CSos
    {
        public EQType peqId { get; set; }               /**< type of the second order section filter. */
        public double freq { get; set; }                /**< Filter target frequency (Hz). */
        public double gainDB { get; set; }              /**< Filter gain (dB) */
        public double Q { get; set; }                   /**< Q factor. */
        public bool bypass_f { get; set; }              /**< Bypass flag - external can override filter in order to make bypass. */
        /// <summary>
        /// B_A holds {B0, B1, B2, A0, A1, A2} of the digital section, with A0 scaled to 1 by
        /// SOS_coeffs. The identity {1,0,0,1,0,0} gives a flat response.
        /// </summary>
        public double[] B_A { get; set; }
        
        /* Constructor with default parameters */
        public CSos()
        {
            peqId = EQType.PEQ_SOS_BYPASS;
            freq = 1000;
            gainDB = 0;
            Q = 1.5;
            bypass_f = false;
            B_A = new double[6] { 1, 0, 0, 1, 0, 0 };       //Transfer function coeeficients

        }

        public CSos(EQType _peqId, float _freq, float _gainDB, float _Q, bool _bypass = false)
        {
            peqId = _peqId;
            freq = _freq;
            gainDB = _gainDB;
            Q = _Q;
            bypass_f = _bypass;
            // Coefficients are computed once here. Later changes to freq, gainDB, Q or peqId leave
            // B_A unchanged until SOS_coeffs is called and its result assigned again.
            B_A = this.SOS_coeffs();
        }

        /// <summary>
        /// EQ calculations of the SOS filter
        /// </summary>
        /// <returns>returns the coeffieients < B0, B1, B2, A0, A1, A2 ></returns>
        public double[] SOS_coeffs()
        {
            double K, Kpow2, Norm;
            double B0, B1, B2, A0, A1, A2;
            // This sample rate must match Cf_data, which evaluates the section at the same 96 kHz.
            int fs = 96000;
            double V0;
            double Q = this.Q;

            // V0 is the square root of the linear gain. For example, +6 dB gives 10^0.15 ≈ 1.413,
            // and the branches that square it get ≈ 1.995.
            V0 = Math.Pow(10, (gainDB / 40));
            switch (peqId)
            {
                case EQType.PEQ_SOS_BYPASS:     /**< SOS Bypass. */
                    // These values are replaced by the identity after the switch, because the
                    // bypass check overrides them.
                    B0 = A0 = 1.0;
                    B1 = B2 = 1.0;
                    A1 = A2 = 1.0;
                    break;
                case EQType.PEQ_PARAMETRIC:     /**< Parametric filter type. */
                    // Scales Q by sin(w)/w with w = 2π·freq/fs to offset bilinear warping. At 1
                    // kHz, w ≈ 0.0654 and the factor ≈ 0.9993.
                    Q = Q * Math.Sin(2 * Math.PI * freq / fs) / (2 * Math.PI * freq / fs);
                    B0 = A0 = 1.0;
                    B1 = V0 / Q;
                    B2 = 1.0;
                    A1 = 1.0 / (V0 * Q);
                    A2 = 1.0;
                    break;
                case EQType.PEQ_SHELVLOW_1:     /**< 1st order low shelving filter type. */
                    V0 *= V0;
                    if (gainDB >= 0)
                    {
                      /** @verbatim
                       *  V(z) =      V02   +  V0 * q^-1
                       *          1  + q^-1
                       *  A(z) =      V0    +  q^-1
                       *          V0 + V0 * q^-1
                       *  @endverbatim
                       *
                       */
                        B0 = V0;
                        B1 = 1.0;
                        B2 = 0.0;
                        A0 = 1.0;
                        A1 = 1.0;
                        A2 = 0.0;
                    }
                    else                                /* cut low shelve */
                    {
                        // For a cut, V0² is below 1, so it is inverted and moved to the
                        // denominator. For example, -6 dB gives 1/0.501 ≈ 1.995.
                        V0 = 1.0 / V0;
                        B0 = 1.0;
                        B1 = 1.0;
                        B2 = 0.0;
                        A0 = V0;
                        A1 = 1.0;
                        A2 = 0.0;
                    }
                    break;
                case EQType.PEQ_SHELVLOW_2:     /**< 2nd order low shelving filter type. */
                    // Both second-order shelves limit Q to the range 0.3 to 3.
                    if (Q > 3.0f) Q = 3.0f;                 /* to avoid numerical instability */
                    if (Q < 0.3f) Q = 0.3f;
                    /** @verbatim
                     *  V(z) = V02 + V0^1.5 q^-1 + V0 q^-2
                     *        1    +  q^-1 / q      +   q^-2
                     *
                     *  V(z) = V02      +  V0^1.5   q^-1     +   V0   q^-2
                     *        V02 + V0^1.5q + V0 q^2
                     *  @endverbatim
                     *
                     */
                    B0 = V0 * V0;
                    B1 = V0 * Math.Sqrt(V0) / Q;
                    B2 = V0;
                    A0 = 1.0;
                    A1 = Math.Sqrt(V0) / Q;
                    A2 = V0;
                    break;
                case EQType.PEQ_SHELVHIGH_1:    /**< 1st order high shelving filter type. */
                    V0 *= V0;
                    if (gainDB >= 0)
                    {
                      /** @verbatim
                       *  V(z) =      1  +  q^-1
                       *          1 /V0  + q^-1
                       *  @endverbatim
                       *
                       */
                        B0 = 1.0;
                        B1 = V0;
                        B2 = 0.0;
                        A0 = 1.0;
                        A1 = 1.0;
                        A2 = 0.0;
                    }
                    else                            /* cut high shelve */
                    {
                        V0 = 1.0 / V0;
                        B0 = 1.0;
                        B1 = 1.0;
                        B2 = 0.0;
                        A0 = 1.0;
                        A1 = V0;
                        A2 = 0.0;
                    }
                    break;
                case EQType.PEQ_SHELVHIGH_2:    /**< 2nd order high shelving filter type. */
                    if (Q > 3.0f) Q = 3.0f;                 /* to avoid numerical instability */
                    if (Q < 0.3f) Q = 0.3f;
                    /** @verbatim
                     *  V(z) = V0^1.5  +     V0 q^-1 + V0 q^-2
                     *        1     + (V0^1.5)1/q q^-1 + V02 q^-2
                     *
                     *  V(z) =     V0    +   V0   q^-1   +  V02  q^-2
                     *        V02 + V01.5/q + V02 q^-2
                     *  @endverbatim
                     *
                     */
                    B0 = V0;
                    B1 = V0 * Math.Sqrt(V0) / Q;
                    B2 = V0 * V0;
                    A0 = V0;
                    A1 = Math.Sqrt(V0) / Q;
                    A2 = 1.0;
                    break;
                case EQType.PEQ_LOWPASS_1:      /**< 1st order low pass filter type. */
                    V0 *= V0;
                    B0 = V0;
                    B1 = 0.0;
                    B2 = 0.0;
                    A0 = 1.0;
                    A1 = 1.0;
                    A2 = 0.0;
                    break;
                case EQType.PEQ_LOWPASS_2:      /**< 2nd order low pass filter type. */
                    V0 *= V0;
                    B0 = V0;
                    B1 = 0.0;
                    B2 = 0.0;
                    A0 = 1.0;
                    A1 = 1.0 / Q;
                    A2 = 1.0;
                    break;
                case EQType.PEQ_HIGHPASS_1:     /**< 1st order high pass filter type. */
                    V0 *= V0;
                    B0 = 0.0;
                    B1 = V0;
                    B2 = 0.0;
                    A0 = 1.0;
                    A1 = 1.0;
                    A2 = 0.0;
                    break;
                case EQType.PEQ_HIGHPASS_2:     /**< 2nd order high pass filter type. */
                    V0 *= V0;
                    B0 = 0.0;
                    B1 = 0.0;
                    B2 = V0;
                    A0 = 1.0;
                    A1 = 1.0 / Q;
                    A2 = 1.0;
                    break;
                case EQType.PEQ_ALLPASS_1:      /**< 1st order allpass filter type. */
                    V0 *= V0;
                    B0 = 1.0;
                    B1 = -1.0;
                    B2 = 0.0;
                    A0 = 1.0;
                    A1 = 1.0;
                    A2 = 0.0;
                    break;
                case EQType.PEQ_ALLPASS_2:      /**< 2nd order allpass filter type. */
                    B0 = 1.0;
                    B1 = -1.0 / Q;
                    B2 = 1.0;
                    A0 = 1.0;
                    A1 = 1.0 / Q;
                    A2 = 1.0;
                    break;
                case EQType.PEQ_BANDPASS:       /**< bandpass filter type. */
                    V0 *= V0;
                    B0 = 0.0;
                    B1 = V0 / Q;
                    B2 = 0.0;
                    A0 = 1.0;
                    A1 = 1.0 / Q;
                    A2 = 1.0;
                    break;
                case EQType.PEQ_STOPBAND:       /**< stop band filter type. */
                    V0 *= V0;
                    B0 = V0;
                    B1 = 0.0;
                    B2 = V0;
                    A0 = 1.0;
                    A1 = 1.0 / Q;
                    A2 = 1.0;
                    break;
                default:
                    // An unknown type falls back to unity gain. After the transform below this
                    // gives b = {1,2,1} and a = {1,2,1}.
                    B0 = 1.0;
                    B1 = 0.0;
                    B2 = 0.0;
                    A0 = 1.0;                                      /**< not allowed filter type. */
                    A1 = 0.0; A2 = 0.0;
                    Console.WriteLine("Filter type NOT ALLOWED!!!!");
                    break;
            }
            // Bilinear transform with s = K(1 - z^-1)/(1 + z^-1) and K = cot(π·freq/fs). The
            // analog prototype (B0 + B1 s + B2 s²)/(A0 + A1 s + A2 s²) is matched exactly at freq.
            // freq must lie strictly between 0 and 48 kHz; at 24 kHz, K = 1.
            K = 1 / Math.Tan((Math.PI * freq) / fs);
            Kpow2 = K * K;
            // The bypass flag forces a flat section whatever the type.
            if (peqId == EQType.PEQ_SOS_BYPASS || bypass_f == true)
            {
                B0 = 1.0; A0 = 1.0;
                B1 = 0.0; B2 = 0.0;
                A1 = 0.0; A2 = 0.0;
            }
            else
            {
                // Dividing by the z^0 denominator term makes a0 = 1. For example, low pass 2 with
                // Q = 0.7071 at K = 1 gives Norm = 1/(1 + 1.414 + 1) ≈ 0.293.
                Norm = A0 + A1 * K + A2 * Kpow2;
                Norm = 1 / Norm;
                double a1 = 2 * (A0 - A2 * Kpow2) * Norm;
                double a2 = (A0 - A1 * K + A2 * Kpow2) * Norm;
                double b0 = (B0 + B1 * K + B2 * Kpow2) * Norm;
                double b1 = 2 * (B0 - B2 * Kpow2) * Norm;
                double b2 = (B0 - B1 * K + B2 * Kpow2) * Norm;
                A1 = a1;
                A2 = a2;
                B0 = b0;
                B1 = b1;
                B2 = b2;
                A0 = 1.0;
            }
            
            return new double[6] { B0, B1, B2, A0, A1, A2 };
        }
        
        /// <summary>
        /// Performs TF convolution for coeffieient array tf_in
        /// </summary>
        /// <param name="f_data"> xyz z_m1,z_m"2</param>
        /// <param name="tf_in">input array of L/R/Sw coeffieients </param>
        /// <returns>convolution result</returns>
        public Complex[] TF_SOS_Apply(Cf_data f_data, Complex[] tf_in)
        {
            Complex a1, a2;

            // Evaluates H = (B0 + B1 z^-1 + B2 z^-2)/(A0 + A1 z^-1 + A2 z^-2) at each frequency
            // and multiplies tf_in in place; the returned array is tf_in itself. f_data must hold
            // at least tf_in.Length points on the same grid.
            for (int n = 0; n < tf_in.Length; n++)
            {
                a1 = Complex.Add(this.B_A[0], Complex.Multiply(this.B_A[1], f_data.z_m1[n]));
                a1 = Complex.Add(a1, Complex.Multiply(this.B_A[2], f_data.z_m2[n]));
                a2 = Complex.Add(this.B_A[3], Complex.Multiply(this.B_A[4], f_data.z_m1[n]));
                a2 = Complex.Add(a2, Complex.Multiply(this.B_A[5], f_data.z_m2[n]));
                tf_in[n] = Complex.Multiply(tf_in[n], Complex.Divide(a1, a2));
            }
            return tf_in;
        }
    }
}
