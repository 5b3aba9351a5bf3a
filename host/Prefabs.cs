// The assets that Resources.Load returns: one car prefab per car in Vehicle's catalogue with the parts
// the game looks up on a car, the wheel models, and the assets src loads without a type and casts.
// The art itself is missing here: meshes and textures are blank placeholders.
using System;
using System.Linq;
using UnityEngine;

public static class Prefabs
{
    static readonly string[] Corners = { "FL", "FR", "RL", "RR" };

    public static void Register()
    {
        foreach (var v in Vehicle.Vehicles.Where(v => v != null))
            foreach (var name in new[] { v.resourceName, v.stockResourceName }.Distinct())
                EngineHost.RegisterResource(name, Car(name, v));
        for (int id = 1; id <= 19; id++)
            foreach (var c in Corners)
                EngineHost.RegisterResource(id.ToString("00") + "Whl Drag " + c, Model(id.ToString("00") + "Whl Drag " + c, null, 2));
        EngineHost.RegisterResource("BeadLock", Model("BeadLock", null, 1));
        EngineHost.RegisterResource("ScoopHoodMesh", Model("ScoopHoodMesh", null, 1));
        EngineHost.RegisterResource("CowlHoodMesh", Model("CowlHoodMesh", null, 2));
        foreach (var m in new[] { "FireParticleFlameSheetMaterialSideExit", "DragWheel_Striped" })
            EngineHost.RegisterResource(m, new Material(Shader.Find("Standard")) { name = m });
        EngineHost.RegisterResource("NoFrictionOrBounce", new PhysicMaterial { name = "NoFrictionOrBounce" });
        var textures = Modification.Modifications.Where(m => m != null).Select(m => m.icon)
            .Concat(RaceGroup.Groups.Select(g => g.background)).Concat(new[] { "White" });
        foreach (var t in textures.Where(t => !string.IsNullOrEmpty(t)).Distinct())
            EngineHost.RegisterResource(t, new Texture2D(2, 2) { name = t });
    }

    static GameObject Child(Transform parent, string path, params Type[] parts)
    {
        Transform t = parent;
        foreach (var n in path.Split('/'))
        {
            var next = t.Find(n);
            if (next == null) { var g = new GameObject(n); g.transform.SetParent(t, false); next = g.transform; }
            t = next;
        }
        foreach (var p in parts) t.gameObject.AddComponent(p);
        return t.gameObject;
    }

    // A blank mesh object with a renderer of `materials` slots.
    static GameObject Model(string name, Transform parent, int materials)
    {
        var g = parent == null ? new GameObject(name) : Child(parent, name);
        g.AddComponent<MeshRenderer>().sharedMaterials = Enumerable.Range(0, materials).Select(i => new Material(Shader.Find("Standard"))).ToArray();
        return g;
    }

    static GameObject Car(string name, Vehicle v)
    {
        var car = new GameObject(name, typeof(Rigidbody), typeof(Drivetrain), typeof(AxisCarController), typeof(CarDynamics),
            typeof(SoundController), typeof(PhotonView), typeof(MobileCarControllerProxy), typeof(ApplyVehicleStyle), typeof(WheelieBar));
        var t = car.transform;
        if (v.category == VehicleCategory.FunnyCar || v.category == VehicleCategory.TopFuel)
            car.GetComponent<MobileCarControllerProxy>().clutchDynamics = car.AddComponent<ClutchDynamics>();
        var body = Model("Body", Child(t, "Car").transform, 2);
        Child(t, "Car/Collider", typeof(BoxCollider));
        foreach (var part in new[] { "Hood_Stock", "Hood_Scoop", "Hood_Cowl", "Spoiler_Stock" }) Model(part, t.Find("Car"), 2);
        Model("wheelieBars", t, 1);   // ApplyVehicleStyle shows the bars and turns their renderer on
        Child(t, "Car/ParachuteSystem/Parachutes/ChuteContainer", typeof(ChuteDeployer));
        foreach (var p in new[] { "Purge1", "Purge2" }) Child(t, "Car/PurgeSystem/" + p, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        foreach (var f in new[] { "SideExit", "SideExit/SideExit", "Zoomies/ZoomieDriver", "Zoomies/ZoomiePassenger" })
            Child(t, "Exhausts/" + f + "/Flamethrower/FlamethrowerFire", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        Child(t, "Exhausts/StockExhaust");
        Child(t, "FrontWheelContact").transform.localPosition = new Vector3(0f, -0.33f, 1.4f);
        Child(t, "RearWheelContact").transform.localPosition = new Vector3(0f, -0.33f, -1.4f);
        // Wheels in child order FL, FR, RL, RR (Axles takes them so), each holding its wheel model.
        foreach (var c in Corners)
        {
            var holder = Child(t, "wheel" + c, typeof(Wheel));
            holder.GetComponent<Wheel>().model = Model("01Whl Drag " + c, holder.transform, 2);
            holder.GetComponent<Wheel>().radius = 0.4f;   // drag tyres, about 31 inches tall
        }
        car.AddComponent<Axles>();
        // The dashboard reads the car's own controller and drivetrain: not copies that RequireComponent adds.
        var dash = Child(t, "Dashboard", typeof(Dashboard));
        foreach (var extra in new Type[] { typeof(MobileCarControllerProxy), typeof(Drivetrain), typeof(AxisCarController) })
            UnityEngine.Object.DestroyImmediate(dash.GetComponent(extra));
        var cams = Child(t, "Cameras", typeof(CarCameras));
        foreach (var c in new[] { "CameraHood", "CameraRoof", "CameraDriversAway", "CameraPassengers", "CameraPassengerAway", "CameraDrivers" })
            Child(cams.transform, c, typeof(Camera)).SetActive(false);
        var style = car.GetComponent<ApplyVehicleStyle>();
        style.bodyRenderer = body.GetComponent<MeshRenderer>();
        style.mainMaterial = body.GetComponent<MeshRenderer>().sharedMaterials[0];
        Fill.Run(car);
        return car;
    }
}
