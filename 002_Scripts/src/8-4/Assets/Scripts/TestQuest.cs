/*
 * Begins the assigned quest once, when this component starts.
 */
using UnityEngine;

public class TestQuest : MonoBehaviour {
    public Quest toTest;

    void Start() {
        toTest.BeginQuest();
    }

    void Update() {
    }
}
