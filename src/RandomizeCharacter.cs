/*
 * Picks one random variant for each randomizable part whenever the object is enabled. Every object
 * in all of that part's collections is switched off, then only the chosen collection's objects are
 * switched on, skipping null entries.
 */
using UnityEngine;

public class RandomizeCharacter : MonoBehaviour
{
    public Randomizable[] randomizables;
    
    private void OnEnable()
    {
        foreach (Randomizable t_Random in randomizables)
        {
            int t_Count = t_Random.collection.Length;
            // Uniform over all collections; the array needs at least one collection for the
            // indexing below.
            int t_Index = Random.Range(0, t_Count);
            foreach (ObjectCollection t_ObjectCol in t_Random.collection)
            {
                foreach(GameObject t_Object in t_ObjectCol.objects)
                {
                    if (t_Object == null)
                    {
                        continue;
                    }
                    t_Object.SetActive(false);
                }
            }

            foreach (GameObject t_Object in t_Random.collection[t_Index].objects)
            {
                if (t_Object == null)
                {
                    continue;
                }
                t_Object.SetActive(true);
            }
        }
    }
}

[System.Serializable]
public class Randomizable
{
    public string name;
    public ObjectCollection[] collection;
}

[System.Serializable]
public class ObjectCollection
{
    public GameObject[] objects;
}
