/*
 * Attaches weapon models to a humanoid character's hands based on its equipped weapon type, magic
 * flag and shield. Dress removes whatever the list already holds, bumps a per-list generation
 * counter and starts one async load per model. Each load callback attaches its model only if its
 * generation is still current. Socket finds or builds a grip node under the hand bone, and the
 * attach step scales each model to match the model root.
 */
using System.Collections.Generic;
using Game.Shared;
using UnityEngine;

namespace Game.Client
{
    /// <summary>
    /// 在**手上**举起角色实际装备的武器。
    ///
    /// 武器预制体按 <see cref="KeyFor"/> 给出的 key 从 <c>Weapons/</c> 下异步加载，
    /// 挂在手骨下的持具节点上（见 <see cref="Socket"/>）。持具节点用手指骨给朝向，
    /// 拇指只定手面剩下那一个自由度
    ///（<c>LookRotation(forward = 手指方向, up = 拇指方向去掉指向分量)</c>）。
    /// </summary>
    public static class HeldWeapons
    {
        const string Dir = "Weapons/";
        /// <summary>
        /// Values returned by StyleFor.
        /// </summary>
        public const int StyleMelee = 0, StyleBow = 1, StyleSpell = 2;

        /// <summary>
        /// Returns null for any weapon type not listed, and Dress then attaches no main-hand model;
        /// magic changes only the two blunt types.
        /// </summary>
        public static string KeyFor(WeaponType w, bool magic)
        {
            return w switch
            {
                WeaponType.Sword1H => "sword1h",
                WeaponType.Sword2H => "sword2h",
                WeaponType.Blunt1H => magic ? "wand" : "blunt1h",
                WeaponType.Blunt2H => magic ? "staff" : "blunt2h",
                WeaponType.Dagger => "dagger",
                WeaponType.Bow => "bow",
                _ => null
            };
        }

        public static int StyleFor(WeaponType w, bool magic)
        {
            // Bow takes priority, so a magic bow still gets StyleBow.
            if (w == WeaponType.Bow) return StyleBow;
            return magic ? StyleSpell : StyleMelee;
        }

        /// <summary>
        /// 清掉手上已挂的武器，再按装备重新挂：主武器挂右手，匕首两手各一把，盾挂左手。
        /// </summary>
        public static bool Dress(Animator animator, Transform modelRoot, WeaponType w, bool magic,
            bool shield, List<GameObject> held, System.Action hung = null)
        {
            foreach (var go in held)
                if (go != null) GameObject.Destroy(go);
            held.Clear();
            // The counter is keyed by the held list itself, so each character's list keeps its own
            // generation.
            var dressing = Dressings.GetOrCreateValue(held);
            // Incremented before the humanoid check, so even a call that returns false cancels
            // loads still pending from earlier calls.
            int number = ++dressing.Number;
            // False only for a missing or non-humanoid animator; true even when no model ends up
            // attached.
            if (animator == null || !animator.isHuman) return false;
            string key = KeyFor(w, magic);
            if (key != null)
            {
                Hang(animator, modelRoot, key, false, held, dressing, number, hung);
                // A dagger uses the same key again for a second copy in the left hand.
                if (w == WeaponType.Dagger)
                    Hang(animator, modelRoot, key, true, held, dressing, number, hung);
            }
            if (shield) Hang(animator, modelRoot, "shield", true, held, dressing, number, hung);
            return true;
        }

        /// <summary>起异步挂具前先记下换装代次，避免发包快、资源慢时老武器误覆盖新装备。</summary>
        static void Hang(Animator animator, Transform modelRoot, string key, bool left, List<GameObject> held, Dressing dressing, int number, System.Action hung)
        {
            GameAssets.Load<GameObject>(Dir + key, prefab =>
            {
                // 加载期间换过装，或角色已被销毁：丢弃这次结果。
                if (dressing.Number != number || animator == null || modelRoot == null) return;
                // hung runs once for each model actually attached, so a dagger plus shield can
                // fire it up to three times.
                if (Hang(animator, modelRoot, prefab, left, held)) hung?.Invoke();
            });
        }

        /// <summary>每份 held 列表的换装代次。</summary>
        sealed class Dressing
        {
            public int Number;
        }
        /// <summary>
        /// A ConditionalWeakTable does not keep the held list alive, so an entry goes away once its
        /// list is collected.
        /// </summary>
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<List<GameObject>, Dressing> Dressings
            = new System.Runtime.CompilerServices.ConditionalWeakTable<List<GameObject>, Dressing>();

        static bool Hang(Animator animator, Transform modelRoot, GameObject prefab, bool left, List<GameObject> held)
        {
            var hand = Socket(animator, left);
            if (prefab == null || hand == null) return false;
            var go = GameObject.Instantiate(prefab, hand, false);
            go.name = prefab.name;
            // 抵消骨骼缩放：武器按模型根的尺寸显示。
            float handScale = Mathf.Max(1e-06f, hand.lossyScale.x);
            go.transform.localScale = Vector3.one * (modelRoot.lossyScale.x / handScale);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            held.Add(go);
            return true;
        }

        /// <summary>
        /// 手骨下的持具节点；已有同名节点就直接用，否则按手指骨和拇指骨的方向新建一个。
        /// </summary>
        public static Transform Socket(Animator animator, bool left)
        {
            Transform bone = animator.GetBoneTransform(left ? HumanBodyBones.LeftHand : HumanBodyBones.RightHand);
            if (bone == null) return null;
            string gripName = left ? "grip_L" : "grip_R";
            // Reusing an existing grip node keeps repeated calls from stacking new nodes under the
            // hand.
            Transform old = bone.Find(gripName);
            if (old != null) return old;

            // 中指根骨优先，其次食指根骨，都没有就按名字找手骨下的子节点。
            Transform finger = animator.GetBoneTransform(left ? HumanBodyBones.LeftMiddleProximal : HumanBodyBones.RightMiddleProximal)
                ?? animator.GetBoneTransform(left ? HumanBodyBones.LeftIndexProximal : HumanBodyBones.RightIndexProximal)
                ?? ChildNamed(bone, "middle") ?? ChildNamed(bone, "index");
            Transform thumbNode = animator.GetBoneTransform(left ? HumanBodyBones.LeftThumbProximal : HumanBodyBones.RightThumbProximal)
                ?? ChildNamed(bone, "thumb");

            // With no finger bone, the direction runs from the parent bone to the hand, or along
            // the character's right if there is no parent.
            Vector3 fingerDir = finger != null ? finger.position - bone.position
                : bone.position - (bone.parent != null ? bone.parent.position : bone.position - animator.transform.right);
            var f = fingerDir.magnitude;
            // For a zero-length direction it falls back to the character's right, mirrored for the
            // left hand, with a nominal length of 0.08.
            if (f < 0.00001f) { fingerDir = left ? -animator.transform.right : animator.transform.right; f = 0.08f; }
            fingerDir /= f;
            Vector3 thumbDir = thumbNode != null ? thumbNode.position - bone.position : animator.transform.forward;
            // Removing the finger component leaves the thumb to set only the roll around the
            // fingers.
            thumbDir = Vector3.ProjectOnPlane(thumbDir, fingerDir);
            if (thumbDir.sqrMagnitude < 0.00000001f) thumbDir = Vector3.ProjectOnPlane(animator.transform.forward, fingerDir);
            thumbDir.Normalize();
            Vector3 side = Vector3.Cross(thumbDir, fingerDir);
            // Flipped for the left hand so the sideways offset mirrors between hands.
            if (left) side = -side;
            Transform grip = new GameObject(gripName).transform;
            grip.SetParent(bone, false);
            // With a finger distance of 0.1, the grip sits 0.055 along the fingers and 0.025
            // opposite the cross direction.
            grip.position = bone.position + fingerDir * (f * 0.55f) - side * (f * 0.25f);
            grip.rotation = Quaternion.LookRotation(fingerDir, thumbDir);
            return grip;
        }

        static Transform ChildNamed(Transform hand, string part)
        {
            for (int i = 0; i < hand.childCount; i++)
            {
                var c = hand.GetChild(i);
                // Case-insensitive substring match; the first matching child in order wins.
                if (c.name.ToLowerInvariant().Contains(part)) return c;
            }
            return null;
        }

    }
}
