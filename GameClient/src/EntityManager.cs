/*
 * Keeps one EntityView per entity id. A state for a new id makes the view, a cube until the model
 * ModelLibrary picks has loaded, dressed by CharacterLook; a state for a known id feeds the view's
 * own setters. A removal destroys the view. Find and TryGetState answer for live ids only. Each
 * frame a view beyond DayNight.DrawDistance of CameraRig.Focus is set far; with no focus none is.
 */
using System;
using System.Collections.Generic;
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    public class EntityManager : MonoBehaviour
    {
        /// <summary>The local character; its view is marked IsSelf.</summary>
        public Guid SelfId { get; private set; }

        private readonly Dictionary<Guid, EntityView> _views = new Dictionary<Guid, EntityView>();
        private readonly Dictionary<Guid, EntityDto> _states = new Dictionary<Guid, EntityDto>();

        public int Count => _views.Count;

        public void SetSelf(Guid id)
        {
            SelfId = id;
            foreach (var view in _views.Values)
                if (view != null) view.IsSelf = view.Id == id;
        }

        /// <summary>Applies a state taken at serverTime (NetClock's reading of its tick).</summary>
        public void Apply(EntityDto state, double serverTime)
        {
            if (state == null || state.Id == Guid.Empty) return;
            _states[state.Id] = state;
            EntityView view;
            if (!_views.TryGetValue(state.Id, out view) || view == null)
            {
                view = Spawn(state);
                _views[state.Id] = view;
            }
            view.SetTarget(WorldMapper.ToUnity(state.X, state.Y), state.Warp, serverTime);
            view.SetDead(state.Dead);
            view.SetWeapons(state.Weapon, state.Magic, state.Shield);
            view.SetArmor(state.Armored);
        }

        private void Update()
        {
            var focus = CameraRig.Focus;
            var centre = focus.HasValue ? WorldMapper.ToServer(focus.Value) : default;
            var reach = DayNight.DrawDistance;
            foreach (var view in _views.Values)
                if (view != null)
                    view.SetFar(focus.HasValue
                        && Vector2.Distance(WorldMapper.ToServer(view.transform.position), centre) > reach);
        }

        private EntityView Spawn(EntityDto state)
        {
            var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.name = state.Kind + " " + state.Name;
            go.transform.SetParent(transform, false);
            go.transform.localScale = new Vector3(0.6f, 1.5f, 0.6f);
            go.transform.position = WorldMapper.ToUnity(state.X, state.Y) + Vector3.up * 0.75f;
            var view = go.AddComponent<EntityView>();
            view.Id = state.Id;
            view.IsSelf = state.Id == SelfId;
            view.Init(ColourOf(state));

            var id = state.Id;
            ModelLibrary.Prefab(state, prefab =>
            {
                // The view may have gone while the model loaded.
                if (prefab == null || view == null) return;
                var model = Instantiate(prefab);
                model.name = prefab.name;
                CharacterLook.Apply(model, _states.TryGetValue(id, out var now) ? now : state);
                view.AttachModel(model);
            });
            return view;
        }

        private Color ColourOf(EntityDto state)
        {
            switch (state.Kind)
            {
                case EntityKind.Mob: return new Color(0.75f, 0.25f, 0.2f);
                case EntityKind.Npc: return new Color(0.85f, 0.75f, 0.3f);
                default: return state.Id == SelfId ? new Color(0.3f, 0.8f, 0.35f) : new Color(0.3f, 0.5f, 0.85f);
            }
        }

        public void Remove(Guid id)
        {
            EntityView view;
            if (_views.TryGetValue(id, out view) && view != null) Destroy(view.gameObject);
            _views.Remove(id);
            _states.Remove(id);
        }

        /// <summary>The live view of an id; null for the empty id and for unknown ones.</summary>
        public EntityView Find(Guid id)
        {
            EntityView view;
            return id != Guid.Empty && _views.TryGetValue(id, out view) && view != null ? view : null;
        }

        public bool TryGetState(Guid id, out EntityDto state)
        {
            if (id != Guid.Empty && _states.TryGetValue(id, out state)) return true;
            state = null;
            return false;
        }
    }
}
