// Stand-in of the Unity engine for this project: the UI parts (UnityEngine.UI, UnityEngine.Events)
// and TextMeshPro's text and dropdown. Nothing is drawn. Not Unity's or TextMeshPro's code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in _listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public sealed class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public sealed class Slider : Behaviour
    {
        private float _value;

        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public sealed class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new();

        /// <summary>
        /// A click from the host; an inactive or non-interactable button ignores it.
        /// </summary>
        public void Click()
        {
            if (gameObject.activeInHierarchy && enabled && interactable) onClick.Invoke();
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
    }

    public sealed class TextMeshProUGUI : TMP_Text
    {
    }

    public sealed class TMP_Dropdown : Behaviour
    {
        public int value;
    }
}
