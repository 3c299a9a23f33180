/*
 * Streams terrain pieces end to end from a pool. Awake registers startObj and fills the pool with
 * ten inactive copies of each prefab parked under stagingPos. Each SpawnIn picks a random pooled
 * piece that is not already active, parents it under startObj and activates it. It then places the
 * piece at the last active piece's endPoint. Once the active list holds maxQueue pieces, the one
 * at index 1, the oldest after startObj, goes back to staging first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldStreamer : MonoBehaviour {
    public ModularTerrain startObj;
    public GameObject[] modularPrefabs;
    public Transform stagingPos;
    public int maxQueue;

    private List<ModularTerrain> currentObjects = new List<ModularTerrain>();
    private List<ModularTerrain> queue = new List<ModularTerrain>();

    void Awake() {
        // startObj must be registered before anything spawns, because it sits at index 0 and
        // supplies the first endPoint.
        currentObjects.Add(startObj);
        QueueObjects();
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void SpawnIn() {
        StartCoroutine(RunSpawnIn());
    }
    IEnumerator RunSpawnIn() {
        // Index 0 is startObj, which is never recycled; the removed piece is deactivated,
        // re-parented to staging and its trigger re-enabled.
        if (currentObjects.Count >= maxQueue) {
            print("Clearing Oldest Item in Queue");
            currentObjects[1].transform.position = stagingPos.position;
            currentObjects[1].gameObject.SetActive(false);
            currentObjects[1].transform.SetParent(stagingPos);
            currentObjects[1].trigger.enabled = true;
            currentObjects.Remove(currentObjects[1]);
        }

        // CHECK TO SEE IF NOT OBJECT ALREADY EXISTS IN World.
        int ran = Random.Range(0, queue.Count);
        // The duplicate check compares instances, so another copy of the same prefab counts as
        // different. It rerolls once per frame and ends only when the pool holds a piece that is
        // not active.
        if (currentObjects.Count > 1) {
            bool ready = false;
            while (!ready) {
                yield return new WaitForEndOfFrame();
                ready = true;
                foreach (ModularTerrain current in currentObjects) {
                    if (current == queue[ran]) {
                        ran = Random.Range(0, queue.Count);
                        ready = false;
                        break;
                    }
                }
            }
        }
        int cur = currentObjects.Count - 1;
        print(currentObjects[cur].gameObject.name);

        // PLACE OBJECT IN NEXT SET POSITION
        queue[ran].gameObject.transform.SetParent(startObj.transform);
        queue[ran].gameObject.SetActive(true);
        queue[ran].transform.position = currentObjects[cur].endPoint.position;

        // PLACE OBJECT INTO ACTIVE LIST
        currentObjects.Add(queue[ran]);
    }

    public void QueueObjects() {
        foreach (GameObject obj in modularPrefabs) {
            // Ten copies per prefab; pool entries are never removed, only moved and reactivated.
            for (int i = 0; i < 10; i++) {
                GameObject newObj = Instantiate(obj, stagingPos, true);
                newObj.transform.position = stagingPos.position;
                queue.Add(newObj.GetComponent<ModularTerrain>());
                newObj.SetActive(false);
            }
        }
    }
}
