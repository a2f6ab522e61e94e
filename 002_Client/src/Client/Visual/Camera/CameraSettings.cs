/*
 * The battle camera's placement around the point it looks at: Alpha (the pitch, degrees), Beta
 * (the yaw, degrees), Distance from the point and FOV. A copy of a map's camera settings, so the
 * camera may change it; a map without camera settings gets the plain defaults below. A value: each
 * assignment is a copy, so a cinematic's settings leave the battle's as they are.
 */
using Shared.Battle;
using UnityEngine;

namespace Client
{
    public struct CameraSettings : ICameraSettings
    {
        public float Alpha = 50f;
        public float Beta;
        public float Distance = 20f;
        public float FOV = 40f;
        public bool FlipForOtherTeam = true;

        public CameraSettings()
        {
        }

        public CameraSettings(ICameraSettings settings)
        {
            if (settings == null)
                return;
            Alpha = settings.PrAlpha;
            Beta = settings.PrBeta;
            Distance = settings.PrDistance;
            FOV = settings.PrFOV;
            FlipForOtherTeam = settings.PrFlipForOtherTeam;
        }

        public float PrAlpha { get { return Alpha; } }
        public float PrBeta { get { return Beta; } }
        public float PrDistance { get { return Distance; } }
        public float PrFOV { get { return FOV; } }
        public bool PrFlipForOtherTeam { get { return FlipForOtherTeam; } }

        public Quaternion Rotation { get { return Quaternion.Euler(Alpha, Beta, 0f); } }

        public static CameraSettings Lerp(CameraSettings from, CameraSettings to, float t)
        {
            return new CameraSettings
            {
                Alpha = Mathf.Lerp(from.Alpha, to.Alpha, t),
                Beta = Mathf.Lerp(from.Beta, to.Beta, t),
                Distance = Mathf.Lerp(from.Distance, to.Distance, t),
                FOV = Mathf.Lerp(from.FOV, to.FOV, t),
                FlipForOtherTeam = to.FlipForOtherTeam,
            };
        }
    }
}
