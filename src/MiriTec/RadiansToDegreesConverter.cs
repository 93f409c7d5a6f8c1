using System;
using System.Numerics;

namespace MiriTec
{
    /// <summary>
    /// Angle conversions between the host (radians, quaternions) and the presets (degrees)
    /// </summary>
    public static class RadiansToDegreesConverter
    {
        public static float ToDegrees(float radians)
        {
            return (float)(radians * 180.0 / Math.PI);
        }

        public static float ToRadians(float degrees)
        {
            return (float)(degrees * Math.PI / 180.0);
        }

        /// <summary>
        /// Tilt of the array in degrees: the rotation about the Y axis, the horizontal axis across the array's front
        /// (the array aims along X, Z is up)
        /// </summary>
        public static float GetAngleFromQuaternion(Quaternion q)
        {
            return ToDegrees((float)Math.Asin(2.0 * (q.W * q.Y - q.X * q.Z)));
        }
    }
}
