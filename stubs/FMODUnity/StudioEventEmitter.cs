// Stand-in for FMOD Studio's Unity event emitter (FMODUnity): no sound; it keeps the latest value of
// each parameter and whether the event was stopped, for the host to read.
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour
    {
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool stopped;

        public void SetParameter(string name, float value) { parameters[name] = value; }

        public void Stop() { stopped = true; }
    }
}
