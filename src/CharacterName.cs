/*
 * Keeps a screen-space label over its Character. It repositions on OnChangePlace and hides itself
 * when OnPlayerDestory fires, which disables it and drops both subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterName : MonoBehaviour
{
    public Character character;
    public Vector3 offect;
    // Start is called before the first frame update
    void Start()
    {
        character.OnChangePlace += MovePlace;
        character.OnPlayerDestory += OnPlayerDisable;
        // Places the label once at start, before any move event arrives.
        MovePlace();
    }
    void OnDisable()
    {
        character.OnChangePlace -= MovePlace;
        character.OnPlayerDestory -= OnPlayerDisable;
    }
    void OnPlayerDisable()
    {
        gameObject.SetActive(false);
    }

    public void MovePlace()
    {
        transform.position = Camera.main.WorldToScreenPoint(character.transform.position+offect);
    }
}
