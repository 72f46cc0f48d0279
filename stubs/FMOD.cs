// Stand-in for FMOD Studio, the audio device, which can't be had here. Each event that starts or
// stops is printed with its parameter values: what would be heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FMOD_StudioSystem
{
    static FMOD_StudioSystem _instance;
    public static FMOD_StudioSystem instance { get { return _instance ?? (_instance = new FMOD_StudioSystem()); } }

    public FMOD.Studio.EventInstance GetEvent(string path) { return new FMOD.Studio.EventInstance(path); }

    public void PlayOneShot(string path, Vector3 position)
    {
        Console.WriteLine("FMOD oneshot " + path + " at " + position);
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }

    public static class UnityUtil
    {
        public static ATTRIBUTES_3D to3DAttributes(Vector3 position) { return new ATTRIBUTES_3D { position = position }; }
    }

    public class ParameterInstance
    {
        public float value;
        public void setValue(float v) { value = v; }
    }

    public class EventInstance
    {
        readonly string path;
        readonly Dictionary<string, ParameterInstance> parameters = new Dictionary<string, ParameterInstance>();
        ATTRIBUTES_3D? attributes;

        public EventInstance(string path) { this.path = path; }

        public void getParameter(string name, out ParameterInstance parameter)
        {
            // Any name gives a parameter here, made on first request and kept per instance,
            // whereas FMOD Studio returns an error for a name the event doesn't define.
            if (!parameters.TryGetValue(name, out parameter)) parameters[name] = parameter = new ParameterInstance();
        }

        public void set3DAttributes(ATTRIBUTES_3D attributes) { this.attributes = attributes; }

        public void start()
        {
            string values = string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value.value.ToString("0.##")));
            Console.WriteLine("FMOD start " + path + values + (attributes.HasValue ? " at " + attributes.Value.position : ""));
        }

        public void stop(STOP_MODE mode) { Console.WriteLine("FMOD stop " + path + " " + mode); }
        /// <summary>
        /// Does nothing here, whereas FMOD Studio frees the instance once it stops.
        /// </summary>
        public void release() { }
    }
}
