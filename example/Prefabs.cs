/*
 * Registers named factories with UnityHost; each one builds a prefab hierarchy. A factory creates
 * objects and components through Kit, wires private fields with Kit.Set, and in most cases ends
 * with Kit.Fill for the fields still empty. The archer and the man with the apple share Body,
 * which gives a Character three stacked hit colliders. Multiplayer reads the references Scenes
 * stores while building the Game scene, and those are null until that scene is built.
 */
using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The prefabs that Resources.Load asks for, made of the game's own components. Sizes follow the
    /// level data: ground tiles 4 wide and 2 high with their tops at y 0.5, fighters 2.6 high.
    /// </summary>
    public static class Prefabs
    {
        public const int ArrowLayer = 13;

        /// <summary>
        /// Each name maps to a delegate, not to a built object. Ground, GroundUp and GroundDown
        /// share one 4 by 2 shape and differ only in name; the Wall is 0.5 wide and 3 high.
        /// </summary>
        public static void Register()
        {
            UnityHost.RegisterPrefab("Arrow", Arrow);
            UnityHost.RegisterPrefab("Character", () => Archer("Character"));
            UnityHost.RegisterPrefab("Opponent", () => Archer("Opponent"));
            UnityHost.RegisterPrefab("ManWithApple", ManWithApple);
            UnityHost.RegisterPrefab("Wall", () => Block("Wall", ObstacleType.Wall, new Vector3(0.5f, 3f, 1f)));
            UnityHost.RegisterPrefab("Ground", () => Block("Ground", ObstacleType.Ground, new Vector3(4f, 2f, 1f)));
            UnityHost.RegisterPrefab("GroundUp", () => Block("GroundUp", ObstacleType.Ground, new Vector3(4f, 2f, 1f)));
            UnityHost.RegisterPrefab("GroundDown", () => Block("GroundDown", ObstacleType.Ground, new Vector3(4f, 2f, 1f)));
            UnityHost.RegisterPrefab("RoundSignboard", () => Single<RoundSignboardController>("RoundSignboard"));
            UnityHost.RegisterPrefab("TimeUp", TimeUp);
            UnityHost.RegisterPrefab("MeatPoints", () => Single<PointsController>("MeatPoints"));
            UnityHost.RegisterPrefab("BuyConsumableItemPoints", () => Single<PointsController>("BuyConsumableItemPoints"));
            UnityHost.RegisterPrefab("MessageWindow", () => Single<MessageWindow>("MessageWindow"));
            UnityHost.RegisterPrefab("Multiplayer", Multiplayer);
        }

        private static BoxCollider Box(GameObject parent, string name, Vector3 position, Vector3 size)
        {
            var box = Kit.Child<BoxCollider>(parent, name);
            box.transform.localPosition = position;
            box.size = size;
            return box;
        }

        /// <summary>
        /// No Fill runs here. The arrow carries only its controller and a collider on the same
        /// object, 0.1 by 0.1 and 0.8 long along z, stored as the controller's _arrowCollider.
        /// </summary>
        private static GameObject Arrow()
        {
            var arrow = Kit.Obj("Arrow");
            arrow.layer = ArrowLayer;
            var controller = Kit.Add<ArrowController>(arrow);
            var box = Kit.Add<BoxCollider>(arrow);
            box.size = new Vector3(0.1f, 0.1f, 0.8f);
            Kit.Set(controller, "_arrowCollider", box);
            return arrow;
        }

        /// <summary>
        /// Spawn root, then the Character with its body colliders, then the archer two levels below
        /// it, since the archer aims from its grandparent.
        /// </summary>
        private static GameObject Archer(string name)
        {
            var root = Kit.Obj(name);
            var body = Body(root, "Archer");
            var rig = Kit.Obj("Rig", body);
            var archerObj = Kit.Obj("Bow", rig);
            var archer = Kit.Add<ArcherController>(archerObj);
            var animator = Kit.Add<Animator>(archerObj);
            animator.AddTransition("Charge", "Aiming", 0.3f);
            foreach (var hit in new[] { "HitHead", "HitBody", "HitLegs", "Fall_down" })
            {
                animator.AddTransition(hit, "Waiting", 0.5f);
            }
            Kit.Set(archer, "Animator", animator);
            // The aim point sits 0.3 along x and 1.6 up from the Bow, and the bow holder 0.5
            // further along x, so the bow holder is at (0.8, 1.6) relative to the Bow object.
            var aiming = Kit.Obj("AimingHolder", archerObj);
            aiming.transform.localPosition = new Vector3(0.3f, 1.6f, 0);
            archer.AimingHolder = aiming.transform;
            var bowHolder = Kit.Obj("_bowHolder", aiming);
            bowHolder.transform.localPosition = new Vector3(0.5f, 0, 0);
            Kit.Set(archer, "_bowHolder", bowHolder.transform);
            // The base arrow starts inactive, under the bow holder.
            Kit.Set(archer, "_baseArrow", Kit.Obj("_baseArrow", bowHolder, false));
            // Links the body's Character to the archer controller that drives its animations.
            Kit.Set(body.GetComponent<Character>(), "_animationController", archer);
            // Fill runs after every Set, so it leaves the wired fields alone and only adds
            // placeholders for the rest. Run earlier, it would have made extra child objects for
            // those fields.
            Kit.Fill(root);
            return root;
        }

        /// <summary>
        /// Gives a named child a Character, its effects controller and three box colliders stacked
        /// upward. The legs, centred at 0.5 and 1 high, cover 0 to 1; the corpus covers 1 to 2; the
        /// head, centred at 2.3 and 0.6 high, covers 2.0 to 2.6, the full fighter height.
        /// </summary>
        private static GameObject Body(GameObject root, string name)
        {
            var body = Kit.Obj(name, root);
            var character = Kit.Add<Character>(body);
            Kit.Add<CharacterEffectsController>(body);
            Kit.Set(character, "_legsCollider", Box(body, "Legs", new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1f, 1f)));
            Kit.Set(character, "_corpusCollider", Box(body, "Corpus", new Vector3(0, 1.5f, 0), new Vector3(0.8f, 1f, 1f)));
            Kit.Set(character, "_headCollider", Box(body, "Head", new Vector3(0, 2.3f, 0), new Vector3(0.6f, 0.6f, 1f)));
            Kit.Set(character, "_characterEffectsController", body.GetComponent<CharacterEffectsController>());
            return body;
        }

        /// <summary>
        /// Uses the same body as an archer, but its animation controller and Animator sit on the
        /// body itself. The apple is a sibling of the body at y 2.85, so its 0.4 box spans 2.65 to
        /// 3.05, just above the head's top at 2.6, and it refers back to the Character.
        /// </summary>
        private static GameObject ManWithApple()
        {
            var root = Kit.Obj("ManWithApple");
            var body = Body(root, "Man");
            var animation = Kit.Add<ManWithAppleAnimationController>(body);
            Kit.Set(animation, "Animator", Kit.Add<Animator>(body));
            Kit.Set(body.GetComponent<Character>(), "_animationController", animation);
            var apple = Kit.Child<Apple>(root, "Apple");
            apple.transform.localPosition = new Vector3(0, 2.85f, 0);
            Kit.Add<BoxCollider>(apple.gameObject).size = new Vector3(0.4f, 0.4f, 1f);
            Kit.Set(apple, "_character", body.GetComponent<Character>());
            Kit.Fill(root);
            return root;
        }

        /// <summary>
        /// The Obstacle sits on a child named Block. Its renderer bounds and collider share the
        /// given size and are both centred on that child, and every block built here is
        /// indestructible.
        /// </summary>
        private static GameObject Block(string name, ObstacleType type, Vector3 size)
        {
            var root = Kit.Obj(name);
            var obstacle = Kit.Child<Obstacle>(root, "Block");
            Kit.Set(obstacle, "_type", type);
            Kit.Set(obstacle, "_isIndestructible", true);
            Kit.Add<Renderer>(obstacle.gameObject).localBounds = new Bounds(Vector3.zero, size);
            Kit.Add<BoxCollider>(obstacle.gameObject).size = size;
            Kit.Fill(root);
            return root;
        }

        /// <summary>A label that rises and goes away: it moves between two points beside it.</summary>
        private static GameObject TimeUp()
        {
            // Start is at the root's own origin and Target 2 above it, so the label covers 2 units
            // at speed 2. No Fill runs, so the other fields stay as built.
            var root = Kit.Obj("TimeUp");
            var label = Kit.Child<UpEffect>(root, "Label");
            Kit.Add<tk2dTextMesh>(label.gameObject).text = "Time is up!";
            Kit.Set(label, "_startPoint", Kit.Obj("Start", root).transform);
            var target = Kit.Obj("Target", root);
            target.transform.localPosition = new Vector3(0, 2, 0);
            Kit.Set(label, "_targetPoint", target.transform);
            Kit.Set(label, "_speed", 2f);
            return root;
        }

        /// <summary>A prefab of one of the game's components, the rest blank placeholders.</summary>
        private static GameObject Single<T>(string name) where T : Component
        {
            // The component sits on the root itself rather than on a child.
            var root = Kit.Obj(name);
            Kit.Add<T>(root);
            Kit.Fill(root);
            return root;
        }

        /// <summary>
        /// The online match object; its screens are the Game scene's, as in the original scene.
        /// </summary>
        private static GameObject Multiplayer()
        {
            var root = Kit.Obj("Multiplayer");
            Kit.Add<PhotonView>(root);
            var multiplayer = Kit.Add<MultiplayerController>(root);
            // The connection and match controllers share one waiting screen, the one
            // Scenes.BuildGame keeps in PlayersInfo.
            Kit.Set(Kit.Add<ConnectionController>(root), "_playersInfoController", Scenes.PlayersInfo);
            Kit.Set(multiplayer, "_playersInfoController", Scenes.PlayersInfo);
            Kit.Set(multiplayer, "_resultMenuController", Scenes.ResultMenu);
            Kit.Set(multiplayer, "_playersCommon", Scenes.PlayersCommon);
            Kit.Set(multiplayer, "_foodPopup", Scenes.FoodPopup);
            Kit.Fill(root);
            return root;
        }
    }
}
