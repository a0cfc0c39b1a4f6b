using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

static partial class Scenes
{
    /// <summary>
    /// The Resources prefab "VehicleManager": VehicleSpawner with its pools "Vehicles" (Car,
    /// Truck) and "Coins" (Coin). The pooled prefabs are assets: a box collider sized like the
    /// thing, standing on the road (y 0), a renderer and their behaviour.
    /// </summary>
    static void Traffic()
    {
        GameObject root = Prefab("VehicleManager", "VehicleManager");
        GameObject vehicles = Go("Vehicles", root.transform);
        GameObject coins = Go("Coins", root.transform);

        Transform Asset(string name, Vector3 size, float centerY)
        {
            GameObject go = Prefab(null, name);
            Collider box = go.AddComponent<Collider>();
            box.size = size;
            box.center = new Vector3(0, centerY, 0);
            go.AddComponent<Renderer>();
            return go.transform;
        }
        Transform car = Asset("Car", new Vector3(2, 1.5f, 4.5f), 0.75f);
        car.gameObject.AddComponent<VehicleObject>();
        Transform truck = Asset("Truck", new Vector3(2.5f, 3, 9), 1.5f);
        truck.gameObject.AddComponent<VehicleObject>();
        Transform coin = Asset("Coin", Vector3.one, 0);
        coin.gameObject.tag = "Coin";
        coin.gameObject.AddComponent<CoinObject>();

        VehicleSpawner spawner = root.AddComponent<VehicleSpawner>();
        spawner.vehiclePool = vehicles.AddComponent<SpawnPool>();
        spawner.vehiclePool.prefabs = new List<Transform> { car, truck };
        spawner.vehicleNames = new[] { "Car", "Truck" };
        spawner.coinPool = coins.AddComponent<SpawnPool>();
        spawner.coinPool.prefabs = new List<Transform> { coin };
        spawner.coinName = "Coin";
    }
}
