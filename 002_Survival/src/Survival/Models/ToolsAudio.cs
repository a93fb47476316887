/*
 * Pairs a tool audio state with the clips available for it.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
    [Serializable]
    public class ToolsAudio
    {
        public ToolsAudioState AudioState;
        public AudioClip[] Clips;
    }
}
