/*
 * Parses a top-level JSON array, which Unity's JsonUtility cannot read on its own, by wrapping it
 * in an object.
 */
using UnityEngine;

public class GSFUJsonHelper {

    public static T[] JsonArray<T>(string json) {
        // For [1,2] this builds { "array": [1,2]}, so the Wrapper's array field receives the
        // elements.
        string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }

    [System.Serializable]
    private class Wrapper<T> {
        public T[] array = new T[0];
    }
}
