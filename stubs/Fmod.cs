// Stand-in for FMOD Studio (FMOD, FMOD.Studio, FMODUnity), the sound device: an event instance
// prints what would be heard, "FMOD start <path>" and "FMOD stop <path>"; the studio system keeps its
// global parameters.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public struct ATTRIBUTES_3D { }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct EventInstance
    {
        internal string path;

        public void start() { if (path is not null) Console.Out.WriteLine("FMOD start " + path); }
        public void stop(STOP_MODE mode) { if (path is not null) Console.Out.WriteLine("FMOD stop " + path); }
        public void release() { }
        public void set3DAttributes(ATTRIBUTES_3D attributes) { }
        /// <summary>
        /// Does nothing in this stub, whereas FMOD Studio sets the named parameter on this
        /// instance.
        /// </summary>
        public void setParameterByName(string name, float value, bool ignoreseekspeed = false) { }
    }

    public struct System
    {
        internal Dictionary<string, float> parameters;
        public void setParameterByName(string name, float value, bool ignoreseekspeed = false) => parameters[name] = value;
    }
}

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem { get; } = new FMOD.Studio.System { parameters = new Dictionary<string, float>() };

        public static FMOD.Studio.EventInstance CreateInstance(EventReference eventReference) =>
            new FMOD.Studio.EventInstance { path = eventReference.Path ?? "" };
    }

    public static class RuntimeUtils
    {
        /// <summary>
        /// Gives empty attributes here, whereas FMODUnity fills them from the transform's position
        /// and orientation.
        /// </summary>
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Transform transform) => default;
        public static FMOD.ATTRIBUTES_3D To3DAttributes(GameObject go) => default;
    }
}
