using UnityEngine;

/// <summary>
/// Spawns a box when used.
/// </summary>
public class GroundTile : KanjiTile
{
    public GameObject groundTile;
    private GameObject spawnedGround;

    private readonly int Raise_Key = Animator.StringToHash("Raise");
    private readonly int Lower_Key = Animator.StringToHash("Lower");

    public override void Use()
    {
        base.Use();

        // The one block made in Init is reused and moved on each use, so Init must run before Use.
        spawnedGround.SetActive(true);

        // Move block to the player and start their raise animation.
        spawnedGround.transform.SetParent(PlayerController.Instance.GroundSurface.transform);
        spawnedGround.transform.position = PlayerController.Instance.FootTransform.position;
        // Height is rounded up to a whole unit, e.g. foot at y 2.3 puts the block at 3. z becomes
        // 0.
        spawnedGround.transform.position = new Vector3(spawnedGround.transform.position.x, Mathf.Ceil(spawnedGround.transform.position.y));

        spawnedGround.GetComponent<Animator>().SetTrigger(Raise_Key);
    }

    public override void Init(KanjiBroadcast kb, int id, string keybind)
    {
        base.Init(kb, id, keybind);

        // Make the ground now but make it inactive.
        spawnedGround = GameObject.Instantiate(groundTile);
        spawnedGround.SetActive(false);
    }

    /// <summary>
    /// The grounded check runs before the base rules.
    /// </summary>
    public override bool Usable()
    {
        // Player must be on the ground to use.
        if (!PlayerController.Instance.Grounded)
            return false;

        return base.Usable();
    }
}
