/*
 * Builds in code every prefab the game instantiates or that its data names, and registers each
 * under a "Prefabs/…" path so that scenes can fetch it by that path, as MovieTest does for the
 * turbo blaster shot. Register has to run before any scene is loaded, and the Session constructor
 * calls it first. Each builder makes a root object, adds child objects and components, and fills
 * the game script's fields with those parts. Prefabs that are shown on the HUD are passed through
 * Overlay. Power-ups and effects are made in loops, one prefab per type or name.
 */
using System.Linq;
using UnityEngine;
using static GamePlayer.Build;

namespace GamePlayer
{
    /// <summary>The prefabs the code instantiates or the data names, kept under resource paths.</summary>
    static class Prefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/UltralinkModel", UltralinkModel());
            Engine.RegisterPrefab("Prefabs/Ultralink", Ultralink());
            Engine.RegisterPrefab("Prefabs/UltralinkAttacker", Attacker());
            Engine.RegisterPrefab("Prefabs/TargetingArrow", TargetingArrow());
            // Only these three power-up types get prefabs. The path joins the prefix with the enum
            // member's name, so TimeExtension is registered as "Prefabs/PowerUpTimeExtension".
            foreach (var t in new[] { PowerUpType.TimeExtension, PowerUpType.TurboBlasterAmmo, PowerUpType.TractorBeamEnergy })
                Engine.RegisterPrefab("Prefabs/PowerUp" + t, PowerUp(t));
            // Both blaster fire prefabs come from the same builder and differ only in the name of
            // their root object.
            Engine.RegisterPrefab("Prefabs/BlasterFire", BlasterFire("Blaster Fire"));
            Engine.RegisterPrefab("Prefabs/BlasterFireUpgrade", BlasterFire("Blaster Fire Upgrade"));
            Engine.RegisterPrefab("Prefabs/BlasterHit", BlasterHit());
            Engine.RegisterPrefab("Prefabs/CaptureEffect", Effect("Capture Effect"));
            // The overlays that the game places at the world's origin are drawn by the HUD camera.
            Engine.RegisterPrefab("Prefabs/TutorialLevel1", Overlay(TutorialLevel1()));
            Engine.RegisterPrefab("Prefabs/TutorialLevel15", Overlay(TutorialLevel15()));
            Engine.RegisterPrefab("Prefabs/StartLevel", Overlay(Announcement<StartLevel>("Start Level")));
            Engine.RegisterPrefab("Prefabs/StartChallenge", Overlay(Announcement<StartChallenge>("Start Challenge")));
            // This one is not wrapped in Overlay here, because its builder calls Overlay itself
            // part way through.
            Engine.RegisterPrefab("Prefabs/LevelComplete", LevelComplete());
            Engine.RegisterPrefab("Prefabs/GameOver", Overlay(GameOver()));
            Engine.RegisterPrefab("Prefabs/AttackHelp", Overlay(AttackHelp()));
            // Each of the five names serves as both the object name and the path suffix, so
            // "AmmoEffect" is registered as "Prefabs/AmmoEffect".
            foreach (var e in new[] { "UltralinkCapturedEffect", "TimeExtensionEffect", "AmmoEffect", "BatteryEffect", "SpecialEffect" })
                Engine.RegisterPrefab("Prefabs/" + e, Overlay(Effect(e)));
            Engine.RegisterPrefab("Prefabs/CouponImage", CouponImage());
            Engine.RegisterPrefab("Prefabs/TurboBlasterShot", TurboBlasterShot());
        }

        static GameObject UltralinkModel()
        {
            var go = Obj("Ultralink Model");
            // Attack Intro is added as an extra state with its own 0.35 argument, next to the
            // three clips passed to Anim. Idle is then started, so a new model begins in that
            // state.
            Anim(go, "Idle", "Lasso", "Attack Loop").AddState("Attack Intro", 0.35f);
            go.GetComponent<Animation>().Play("Idle");
            var m = go.AddComponent<UltralinkModelController>();
            // Index 0 is the body and index 1 is the wing, which sits half a unit above it. The
            // next two lines rely on that order to size each mesh.
            m.meshes = new[] { Obj("Body Mesh", go), Obj("Wing Mesh", go, 0, 0.5f, 0) };
            m.meshes[0].AddComponent<MeshRenderer>().meshSize = new Vector3(2, 2, 2);
            m.meshes[1].AddComponent<MeshRenderer>().meshSize = new Vector3(3, 0.5f, 1);
            return go;
        }

        static GameObject Ultralink()
        {
            var go = Obj("Ultralink");
            go.tag = "Target";
            // Power-ups get the same tag, layer and 3-unit box collider, so both kinds of object
            // are set up as targets in the same way.
            go.layer = TargetLayer;
            go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
            go.AddComponent<Light>().enabled = false;
            var u = go.AddComponent<Ultralink>();
            u.forceField = Obj("Force Field", go);
            u.forceField.AddComponent<MeshRenderer>();
            u.damageParticlesContainer = Obj("Damage Particles", go);
            // The damage particle system exists from the start but does not emit until emission is
            // switched on.
            u.damageParticlesContainer.AddComponent<ParticleSystem>().enableEmission = false;
            return go;
        }

        static GameObject Attacker()
        {
            var go = Obj("Attacking Ultralink");
            Audio(go);
            var a = go.AddComponent<UltralinkAttacker>();
            a.attackIntroSound = Clip("AttackIntro", 0.4f);
            a.attackImpactSound = Clip("AttackImpact", 0.3f);
            a.attackLoopSound = Clip("AttackLoop", 1f);
            a.attackOutroSound = Clip("AttackOutro", 0.5f);
            return go;
        }

        static GameObject TargetingArrow()
        {
            var go = Obj("Targeting Arrow");
            var graphics = Sprite("Arrow Graphics", go, 0, 1.2f, 0, "Arrow");
            // The arrow sprite sits 1.2 units above the root and starts with its renderer
            // disabled. While it stays hidden, Screen reports no sprite for it.
            graphics.GetComponent<Renderer>().enabled = false;
            return go;
        }

        static GameObject PowerUp(PowerUpType type)
        {
            var go = Obj("PowerUp " + type);
            go.tag = "Target";
            go.layer = TargetLayer;
            go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
            var p = go.AddComponent<PowerUp>();
            p.type = type;
            p.mesh = Obj("Mesh", go);
            p.mesh.AddComponent<MeshRenderer>().meshSize = new Vector3(1.5f, 1.5f, 1.5f);
            return go;
        }

        static GameObject BlasterFire(string name)
        {
            var go = Obj(name);
            go.AddComponent<ParticleSystem>();
            Obj("Flame", go, 0, -0.5f, 1).AddComponent<MeshRenderer>();
            go.AddComponent<TurboBlasterPrefab>();
            return go;
        }

        static GameObject BlasterHit()
        {
            var go = Obj("Blaster Hit");
            go.AddComponent<ParticleSystem>();
            Audio(go);
            // The three hit clips go to BlasterHit as an array, all with the same 0.3 argument.
            go.AddComponent<BlasterHit>().soundFx = new[] { Clip("Hit1", 0.3f), Clip("Hit2", 0.3f), Clip("Hit3", 0.3f) };
            return go;
        }

        /// <summary>A burst of particles that plays for two seconds.</summary>
        static GameObject Effect(string name)
        {
            var go = Obj(name);
            var particles = go.AddComponent<ParticleSystem>();
            // Turning off looping with a duration of 2 makes a single burst. The result is reused
            // for the LevelComplete fireworks and for the effect overlays registered in Register.
            particles.loop = false;
            particles.duration = 2f;
            return go;
        }

        static GameObject TutorialLevel1()
        {
            var go = Obj("Tutorial Level 1");
            // Three labels share one root. The third one sits at y -10, below the other two at y
            // -5.
            Audio(go, Clip("TutorialLookUp", 1f));
            var t = go.AddComponent<TutorialLevel1>();
            t.tutorial1 = Label("Find Ultralinks", go, 0, -5, "3.5.1");
            t.tutorial2 = Label("Capture", go, 0, -5, "3.5.2");
            t.tutorial3 = Label("Look Up", go, 0, -10, "3.5.3");
            return go;
        }

        static GameObject TutorialLevel15()
        {
            var go = Obj("Tutorial Level 15");
            go.AddComponent<TutorialLevel15>().tutorial1 = Label("Blaster", go, 0, -5, "3.5.4");
            return go;
        }

        static GameObject Announcement<T>(string name) where T : MonoBehaviour, new()
        {
            var go = Obj(name);
            var text = Text("Text", go, 0, 1, 0, 0);
            // T's textObject field is found by reflection at run time. If T has no public field of
            // that name, GetField returns null and the SetValue call throws.
            typeof(T).GetField("textObject").SetValue(go.AddComponent<T>(), text);
            return go;
        }

        static GameObject LevelComplete()
        {
            var go = Obj("Level Complete");
            Audio(go);
            Anim(go);
            var l = go.AddComponent<LevelComplete>();
            l.textObject = Text("Text", go, 0, 1, 0, 0);
            // Overlay runs on the root after the text child exists but before the fireworks are
            // made and parented to it.
            Overlay(go);
            l.sound = Clip("LevelComplete", 2f);
            // Effect makes a separate root object, so the fireworks have to be reparented under
            // this prefab to become part of it.
            l.fireworks = Effect("Fireworks");
            l.fireworks.transform.parent = go.transform;
            return go;
        }

        static GameObject GameOver()
        {
            var go = Obj("Game Over");
            Audio(go);
            Anim(go);
            var g = go.AddComponent<GameOver>();
            g.textObject = Text("Text", go, 0, 1, 0, 0);
            g.sound = Clip("GameOver", 2f);
            return go;
        }

        static GameObject AttackHelp()
        {
            // Unlike the other prefabs, the root here is itself a sprite, placed at y -10 and z 1,
            // with the text label as its child.
            var go = Sprite("Attack Help", null, 0, -10, 1, "Damage");
            Label("Text", go, 0, -0.8f, "3.5.5");
            go.AddComponent<UltralinkAttackHelpEffect>();
            return go;
        }

        static GameObject CouponImage()
        {
            var go = Obj("Coupon Image");
            go.AddComponent<MeshRenderer>();
            // The controller is given a blank texture named BackupCoupon in its backupTexture
            // field.
            go.AddComponent<CouponController>().backupTexture = Blank("BackupCoupon");
            return go;
        }

        static GameObject TurboBlasterShot()
        {
            // It has the same renderer and TurboBlasterPrefab component as the blaster fire
            // prefabs, but no particles or flame child.
            var go = Obj("Turbo Blaster Shot");
            go.AddComponent<MeshRenderer>();
            go.AddComponent<TurboBlasterPrefab>();
            return go;
        }
    }
}
