/*
 * Fills the installer with the enemy, days, time offer, shop and New Year data, and places the
 * Sun, the boat and the tutorial's objects in the scene. Enemy is called once per enemy kind on
 * one shared EnemyFabric.Settings. Each call adds one model and one prefab, and the settings are
 * stored after all eight calls. The tutorial's box and thatch stacks come from Pickable, and Child
 * makes each named child object that a view's field points at.
 */
using System.Linq;
using System.Collections.Generic;
using DamageSystem;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.NewYear;
using DefaultNamespace.NewYear.InfoPop;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.ZombieAI;
using DefaultNamespace.Survival.Ai.Enemy.ZombieCommando;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI;
using DefaultNamespace.Survival.Ai.EnemyShark;
using DefaultNamespace.Survival.Days;
using DefaultNamespace.TimeOffers;
using DefaultNamespace.Tutorial;
using DropContainers;
using Installers;
using Other;
using Survival.Ai;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Models;
using Survival.Components;
using Survival.Islands.Data.Enemies;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The enemies (a prefab for each kind; the shark spawns at start), days (the Sun), time
        /// offers, the shop, the New Year popups, the boat and the tutorial's scene objects.
        /// </summary>
        static partial void Enemies(GameInstaller installer)
        {
            Assets.Set(installer, "_enemyManagers", Assets.Survival<Managers>("Managers"));
            Assets.Set(installer, "_enemiesOnIslands", Assets.Survival<EnemiesOnIslands>("EnemiesOnIslands"));
            // Each Enemy call appends one model and one prefab, so Models[i] and Prefabs[i]
            // describe the same kind, in the order of the calls below.
            var fabric = new EnemyFabric.Settings();
            // After the uid the arguments are: HP, minimum and maximum damage, attack range,
            // attack speed, movement speed, experience, then the move, attack and body component
            // types. The shark here has 100 HP, deals 8 to 12 damage and gives 30 experience.
            Enemy(fabric, "Shark", 100, 8, 12, 1.2f, 0.5f, 2f, 30, typeof(SharkMove), typeof(SharkAttack), typeof(BaseDamageableView));
            // The zombie moves with UniversalMove, so it skips Enemy's swimmer setup and only gets
            // the tutorial clips; with attack speed 1, its attack clip lasts 1 / 1 = 1 second.
            Enemy(fabric, "Zombie", 40, 3, 5, 1f, 1f, 1.5f, 10, typeof(UniversalMove), typeof(SwimmerAttack), typeof(ZombieAdamagable));
            Enemy(fabric, "ZombieSwimmer", 50, 4, 6, 1f, 1f, 1.5f, 15, typeof(SwimmerMove), typeof(SwimmerAttack), typeof(BaseDamageableView));
            // Each OnRaft kind repeats its counterpart's numbers and components under a different
            // uid, and gets its own model and prefab.
            Enemy(fabric, "ZombieSwimmerOnRaft", 50, 4, 6, 1f, 1f, 1.5f, 15, typeof(SwimmerMove), typeof(SwimmerAttack), typeof(BaseDamageableView));
            Enemy(fabric, "ZombieCommando", 80, 6, 9, 1.5f, 1f, 2f, 25, typeof(CommandoMove), typeof(CommandoAttack), typeof(BaseDamageableView));
            Enemy(fabric, "ZombieCommandoOnRaft", 80, 6, 9, 1.5f, 1f, 2f, 25, typeof(CommandoMove), typeof(CommandoAttack), typeof(BaseDamageableView));
            // A SoldierDamagable body sends both soldier kinds through Enemy's character
            // controller and vision setup.
            Enemy(fabric, "ZombieSoldier", 60, 5, 8, 1.5f, 1f, 2f, 20, typeof(SoldierMove), typeof(SoldierAttack), typeof(SoldierDamagable));
            Enemy(fabric, "ZombieSoldierWalking", 60, 5, 8, 1.5f, 1f, 2f, 20, typeof(ZombieSoldierWalkingMove), typeof(SoldierAttack), typeof(SoldierDamagable));
            Assets.Set(installer, "_enemyFabric", fabric);
            // The vehicles the zombies come on; the schedule and routes are the settings' own.
            Assets.Set(installer, "_enemySpawing", new EnemySpawingManager.Settings
            {
                BigRaft = StandIn.CreatePrefab("BigRaft"), Raft = StandIn.CreatePrefab("Raft")
            });

            var days = Assets.Prefab<DaysView>();
            // The list holds Day, Evening and Night in that order, and each is a new child Image
            // of the view.
            Assets.Set(days, "_states", new List<Image> {Child<Image>(days, "Day"), Child<Image>(days, "Evening"), Child<Image>(days, "Night")});
            Assets.Set(installer, "_daysView", days);

            var icons = Assets.Prefab<TimeOfferIconPanel>();
            Assets.Set(icons, "_buttonPrefab", Assets.Prefab<TimeOfferButton>());
            Assets.Set(installer, "_timeOfferIconPanel", icons);
            Assets.Set(installer, "_timeOffers", Assets.Survival<TimeOffersData>("TimeOffers"));
            var graphics = Assets.Survival<TimeOffersGraphics>("TimeOffersGraphics");
            // A sliding window sizes its RectTransform when shown.
            var window = StandIn.CreatePrefab("TimeOfferWindow", typeof(RectTransform), typeof(TimeOfferWindow)).GetComponent<TimeOfferWindow>();
            Assets.Set(window, "_closeButton", Child<UISimpleButton>(window, "Close"));
            Assets.Set(window, "_buyButton", Child<UISimpleButton>(window, "Buy"));
            Assets.Set(window, "_buyButtonText", Child<Text>(window, "Cost"));
            Assets.Set(window, "_timerText", Child<Text>(window, "Timer"));
            // Both offers point at the same window object.
            graphics.Get("coins_pack").Window = window;
            graphics.Get("NoAds").Window = window;
            Assets.Set(installer, "_timeOffersGraphics", graphics);
            Assets.Set(installer, "_modernShop", Assets.Survival<ModernShopData>("ModernShop"));

            Assets.Set(installer, "_newYearWindow", Assets.Prefab<NewYearWindowView>());
            var info = Assets.Prefab<NewYearInfoWindowView>();
            // For each field name two children are made (for example _headers1 and _headers2), and
            // their GameObjects become that field's array.
            foreach (var pages in new[] {"_headers", "_images", "_decriptions"})
            {
                Assets.Set(info, pages, new[] {Child<Transform>(info, pages + "1").gameObject, Child<Transform>(info, pages + "2").gameObject});
            }
            Assets.Set(installer, "_newYearInfoWindow", info);
            Assets.Set(installer, "_audioMixer", new AudioMixer());

            // The Sun and the boat are only placed in the scene; nothing here keeps a reference to
            // them.
            new GameObject("Sun", typeof(Sun));
            new GameObject("Boat", typeof(Boat));
            var tutorial = new GameObject("TutorialScene").AddComponent<TutorialScene>();
            // The tutorial's box floats on the water ahead of the raft, for the hook.
            var box = Pickable("TutorialBox", "TutorialBox");
            box.AddComponent<BoxCollider>();
            // NameToLayer gives -1 for a layer the project doesn't define, so the Item layer (and
            // the Enemy and Foundation layers below) must exist.
            box.tag = "Item";
            box.layer = LayerMask.NameToLayer("Item");
            box.transform.position = new Vector3(0f, -0.5f, 6f);
            Assets.Set(tutorial, "_tutorialBox", box);
            var thatch = StandIn.CreatePrefab("TutorialThatchGroup");
            for (var i = 0; i < 3; i++)
            {
                var stack = Pickable("Thatch" + i, "Leaf");
                stack.transform.SetParent(thatch.transform, false);
                // i - 1 spreads the three stacks at local x = -1, 0 and 1, two units forward
                // within the group. All three have the uid Leaf.
                stack.transform.localPosition = new Vector3(i - 1, 0f, 2f);
            }
            Assets.Set(tutorial, "_tutorialThachGroup", thatch);
        }

        /// <summary>
        /// One kind of enemy: its model, and its prefab named by its uid, whose corpse is loot; a
        /// soldier also gets a character controller and an eye for the player.
        /// </summary>
        private static void Enemy(EnemyFabric.Settings fabric, string uid, float hp, float minDamage, float maxDamage,
            float range, float attackSpeed, float speed, int exp, System.Type move, System.Type attack, System.Type body)
        {
            // The marker icon name is built from the uid, for example icon_Shark.
            fabric.Models.Add(new EnemyModel
            {
                Uid = uid, MarkerIcon = "icon_" + uid, MaxHP = hp, MinDamage = minDamage, MaxDamage = maxDamage,
                AttackRange = range, AttackSpeed = attackSpeed, MovementSpeed = speed, Exp = exp
            });
            // The prefab carries the three given component types beside the loot container,
            // animator, audio source and collider, so the GetComponent calls below find them by
            // type.
            var enemy = StandIn.CreatePrefab(uid, move, attack, body, typeof(DropContainerComponent), typeof(Animator),
                typeof(AudioSource), typeof(CapsuleCollider));
            enemy.tag = "Enemy";
            enemy.layer = LayerMask.NameToLayer("Enemy");
            var view = Child<Transform>(enemy.transform, "View");
            // The damage marker's view is the enemy's child named View.
            Assets.Set(enemy.GetComponent<BaseDamageableView>(), "_marker", new DamageView.MarkerSettings {view = view});
            var loot = enemy.GetComponent<DropContainerComponent>();
            loot.TypeDropContainers = TypeDropContainers.Enemy;
            loot.enabled = false;
            if (move == typeof(SwimmerMove) || move == typeof(CommandoMove))
            {
                // A swimmer (a commando too) makes for the nearest foundation.
                Assets.Set(enemy.GetComponent(move), "_layerForAttack", (LayerMask) LayerMask.GetMask("Foundation"));
                // This _speed on the move component is set separately from the model's
                // MovementSpeed: a commando's model says 2, but its component gets 1.5.
                Assets.Set(enemy.GetComponent(move), "_speed", 1.5f);
                // A swimmer stops within the reach it tears at (SwimmerAttack's 0.8).
                Assets.Set(enemy.GetComponent(move), "_distanceForDetectRaft", move == typeof(SwimmerMove) ? 0.5f : 1f);
                // Its Jump and Die clips end with their EndJump event.
                var controller = new RuntimeAnimatorController();
                // Each clip is 1 second long, and its EndJump event sits at time 1, the clip's
                // very end.
                controller.animationClips = new[] {"Jump", "Die"}.Select(name =>
                {
                    var clip = new AnimationClip(name, 1f);
                    clip.AddEvent(new AnimationEvent {time = 1f, functionName = "EndJump"});
                    return clip;
                }).ToArray();
                enemy.GetComponent<Animator>().runtimeAnimatorController = controller;
            }
            if (move == typeof(SwimmerMove))
            {
                // A swimmer at the raft tears a piece off it every few seconds.
                Assets.Set(enemy.GetComponent<SwimmerAttack>(), "_timeToDestroyRaft", 3f);
            }
            // This branch matches by uid, not by type, so ZombieSwimmer and the other kinds don't
            // get these clips. If a kind passed both this test and the swimmer test, this
            // controller would replace the earlier one.
            if (uid == "Zombie")
            {
                // The tutorial zombie's actions (1 move, 2 onto the raft, 3 attack, 4 die) have their
                // clips; an attack lasts the time between its hits.
                var controller = new RuntimeAnimatorController();
                controller.animationClips = new[] {1, 2, 3, 4}
                    .Select(action => new AnimationClip("Action" + action, action == 3 ? 1f / attackSpeed : 1f)).ToArray();
                enemy.GetComponent<Animator>().runtimeAnimatorController = controller;
            }
            if (body == typeof(SoldierDamagable))
            {
                enemy.AddComponent<CharacterController>();
                // The one-element array goes to both the move and the attack component, so they
                // share the same vision array.
                var eyes = new[] {Child<ZombieVision>(enemy.transform, "Vision")};
                // The eye is a trigger that sees the player within its sphere.
                var sight = eyes[0].gameObject.AddComponent<SphereCollider>();
                sight.isTrigger = true;
                // The trigger sphere reaches 10 units around the Vision child.
                sight.radius = 10f;
                Assets.Set(enemy.GetComponent<SoldierMove>(), "_visions", eyes);
                Assets.Set(enemy.GetComponent<SoldierAttack>(), "_visions", eyes);
            }
            fabric.Prefabs.Add(enemy);
        }

        /// <summary>
        /// Makes a pickable prefab and stores the uid on its PickableComponent. The name and uid
        /// can differ, as with the three Thatch stacks that all share the uid Leaf.
        /// </summary>
        private static GameObject Pickable(string name, string uid)
        {
            var pickable = StandIn.CreatePrefab(name, typeof(PickableComponent));
            Assets.Set(pickable.GetComponent<PickableComponent>(), "_uid", uid);
            return pickable;
        }

        /// <summary>
        /// The child is parented with worldPositionStays false, so its local transform is kept
        /// under the parent. The method returns the T found on the new child.
        /// </summary>
        private static T Child<T>(Component parent, string name) where T : Component
        {
            var child = StandIn.CreatePrefab(name, typeof(T));
            child.transform.SetParent(parent.transform, false);
            return child.GetComponent<T>();
        }
    }
}
