/*
 * Switches level effects so that only groups whose index matches the requested one stay active,
 * and every other group is deactivated.
 */
using UnityEngine;

public class AmbianceFXs : MonoBehaviour 
{
    [SerializeField] private FXsGroup[] FXsGroups;
    [System.Serializable] private struct FXsGroup 
    { 
        public int index; 
        public GameObject[] gameObjects; 
    }

    public void SetFXsGroups(int index) 
    {
        for (int i = 0; i < FXsGroups.Length; i++)
        {
            // Several groups may share one index, and all of them are enabled; an index that
            // matches no group turns every effect off.
            if (FXsGroups[i].index == index)
            {
                for (int j = 0; j < FXsGroups[i].gameObjects.Length; j++)
                {
                    FXsGroups[i].gameObjects[j].SetActive(true);
                }
            }
            else
            {
                for (int j = 0; j < FXsGroups[i].gameObjects.Length; j++)
                {
                    FXsGroups[i].gameObjects[j].SetActive(false);
                }
            }
        }
    }
}
