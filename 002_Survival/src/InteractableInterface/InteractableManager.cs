using System;
using System.Collections.Generic;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using InteractableInterface.View;
using Quests;
using Quests.Signals;
using UnityEngine;

namespace InteractableInterface
{
    /// <summary>
    /// Keeps the interactable elements of the scene by path (the uid of the window holding them)
    /// and component uid, and hides the pointer while another screen (e.g. a dialog) covers it.
    /// The tutorial pointer: at a quest step's start it selects the furthest element of the step's
    /// main steps it finds (else one of its support steps, the way to it), moves on to the next
    /// main step when that element is pressed, and lets go at the quest's end. Window show and
    /// hide and UpdateInterfaceTree check again what is to be selected.
    /// </summary>
    public class InteractableManager : IDisposable
    {
        private readonly InteractableView _view;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly RegisterInteractable _register;
        private readonly UnregisterInteractable _unregister;
        private readonly Dictionary<string, ComponentData> _components = new Dictionary<string, ComponentData>();
        private readonly List<ComponentData> _hidden = new List<ComponentData>();
        private readonly QuestSignals _questSignals;
        private readonly QuestsDatabase _quests;
        private bool _isVisible = true;
        private string _quest;
        private SelectSteps _steps;
        private int _mainStep;
        private ComponentData _selected;

        public InteractableManager(InteractableView view, UpdateInterfaceTree updateTree,
            RegisterInteractable register, UnregisterInteractable unregister, QuestSignals questSignals,
            QuestsDatabase quests)
        {
            _view = view;
            _questSignals = questSignals;
            _quests = quests;
            _questSignals.QuestStepStart.Listen(OnStepStart);
            _questSignals.Finish.Listen(OnQuestEnd);
            _questSignals.Done.Listen(OnQuestEnd);
            _updateTree = updateTree;
            _register = register;
            _unregister = unregister;
            _updateTree.Listen(Check);
            _register.Listen(OnRegister);
            _unregister.Listen(OnUnregister);
        }

        public void Dispose()
        {
            _updateTree.Unlisten(Check);
            _register.Unlisten(OnRegister);
            _unregister.Unlisten(OnUnregister);
            _questSignals.QuestStepStart.Unlisten(OnStepStart);
            _questSignals.Finish.Unlisten(OnQuestEnd);
            _questSignals.Done.Unlisten(OnQuestEnd);
        }

        /// <summary>
        /// Hiding deselects every selected element and remembers it; showing selects them again.
        /// </summary>
        public void SetVisible(bool on)
        {
            if (_isVisible == on)
                return;

            _isVisible = on;
            _view.SetVisible(on);
            if (!on)
            {
                Refresh();
                foreach (var data in _components.Values)
                {
                    if (!data.IComponent.IsSelected)
                        continue;
                    _hidden.Add(data);
                    _view.Deselect(data);
                }
                return;
            }

            foreach (var data in _hidden)
            {
                if (data.Transform != null)
                    _view.Select(data, data.IComponent.Path == _view.WindowUid);
            }
            _hidden.Clear();
        }

        /// <summary>
        /// The element's transform, or null when no element has this path and uid.
        /// </summary>
        public Transform GetComponentTransform(string path, string uid)
        {
            if (!_components.TryGetValue(Key(path, uid), out var data) || data.Transform == null)
            {
                Refresh();
                _components.TryGetValue(Key(path, uid), out data);
            }

            return data == null ? null : data.Transform;
        }

        private void OnStepStart(string quest, int step)
        {
            var model = _quests.Get(quest);
            _quest = quest;
            _steps = model != null && step < model.Conditions.Count ? model.Conditions[step].Select : null;
            _mainStep = 0;
            Check();
        }

        private void OnQuestEnd(string quest)
        {
            if (quest != _quest)
                return;
            _quest = null;
            _steps = null;
            Check();
        }

        /// <summary>
        /// Selects the element the current step asks for, once it is on screen.
        /// </summary>
        private void Check()
        {
            Refresh();
            var target = _steps == null ? null : Find(_steps.MainSteps, _mainStep) ?? Find(_steps.SupportSteps, 0);
            if (target != null && _selected != null && target.IComponent == _selected.IComponent)
                return;

            Deselect();
            if (target == null)
                return;

            _selected = target;
            target.IComponent.Listen(OnPress);
            if (_isVisible)
                _view.Select(target, target.IComponent.Path == _view.WindowUid);
            else
                _hidden.Add(target);
        }

        /// <summary>
        /// The furthest of the steps from this index that is on screen.
        /// </summary>
        private ComponentData Find(List<Select> steps, int from)
        {
            for (var i = steps.Count - 1; i >= from; i--)
            {
                if (_components.TryGetValue(Key(steps[i].Path, steps[i].ComponentUid), out var data)
                    && data.Transform != null && data.Transform.gameObject.activeInHierarchy)
                    return data;
            }
            return null;
        }

        private void Deselect()
        {
            if (_selected == null)
                return;
            _selected.IComponent.Unlisten();
            _hidden.Remove(_selected);
            if (_selected.IComponent.IsSelected)
                _view.Deselect(_selected);
            _selected = null;
        }

        /// <summary>
        /// A press on the selected main step moves on to the one after it; the check waits for
        /// the frame's end, when what the press opened is on screen.
        /// </summary>
        private void OnPress(string path, string uid)
        {
            if (_steps != null)
            {
                var index = _steps.MainSteps.FindIndex(x => x.Path == path && x.ComponentUid == uid);
                if (index >= _mainStep)
                    _mainStep = index + 1;
            }
            Deselect();
            _view.UpdateState(Check);
        }

        /// <summary>
        /// Rescans the scene: each element's path becomes the uid of the nearest window above it.
        /// </summary>
        private void Refresh()
        {
            _components.Clear();
            foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                if (behaviour is IInteractableComponent component && component.ComponentUid != null)
                {
                    var window = FindWindow(behaviour.transform);
                    if (window != null)
                        component.Path = window.WindowUid;
                    if (window is StandartView.InteractableWindow shown)
                        shown.Listen(() => _view.UpdateState(Check));
                    _components[Key(component.Path, component.ComponentUid)] = new ComponentData(component, behaviour.transform);
                }
            }
        }

        private void OnRegister(string path, string uid)
        {
            if (!_components.ContainsKey(Key(path, uid)))
                Refresh();
        }

        private void OnUnregister(string path, string uid)
        {
            _components.Remove(Key(path, uid));
        }

        private static IInteractableWindow FindWindow(Transform transform)
        {
            for (var parent = transform; parent != null; parent = parent.parent)
            {
                foreach (var behaviour in parent.GetComponents<MonoBehaviour>())
                {
                    if (behaviour is IInteractableWindow window)
                        return window;
                }
            }
            return null;
        }

        private static string Key(string path, string uid) => path + "/" + uid;
    }
}
