/*
 * Turns a pooled object into a loot chest that opens once when its thrown motion stops. Opening
 * swaps to the open material, moves the collider and sprite to the open layout, gives the unit an
 * emptyChest perk, rolls loot for the thrower and clears the loot table reference. Pool
 * deactivation restores the closed layout and re-arms the chest. When chests are set to be killed
 * on opening, Start disables the component before subscribing to anything.
 */
using UnityEngine;

public class ForziereBehaviour : MonoBehaviour
{
    public Material closedMaterial;
    public Material openMaterial;
    bool isOpen = false;

    public Vector3 openSize;
    public Vector3 openCenter;

    private Vector3 closedSize;
    private Vector3 closedCenter;
    BoxCollider myBox;
    GameObject chestSprite;

    GameUnitConnector connector;
    ObjectController objectController = null;

    void Start()
    {
        if(GameOptions.Self.chestAreKilledOnOpening)
        {
            enabled = false;
            return;
        }
        PooledObjectControllerBehaviour pocb = GetComponent<PooledObjectControllerBehaviour>();
        pocb.onActivation += onObjectActivated;
        pocb.onDeactivation += onObjectDeactivated;
        myBox = GetComponent<BoxCollider>();
        chestSprite = GetComponent<PerspectiveScaleFixer>().mySprite;
        // The closed collider layout is captured from the box before any opening changes it.
        closedCenter = myBox.center;
        closedSize = myBox.size;
        objectController = GetComponent<ObjectController>();
        GetComponent<ThrowBehaviour>().collidedAndStops += delegate (CharacterController thrower)
        {
            dropChestLoot(thrower);
        };
    }

    private void onObjectDeactivated(PooledObjectControllerBehaviour myself)
    {
        closeChest();
        isOpen = false;
    }

    private void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
    }

    public void dropChestLoot(CharacterController thrower)
    {
        // The isOpen guard makes the loot drop happen once per pool activation.
        if (isOpen)
            return;

        isOpen = true;
        openChest();
        connector = GetComponent<GameUnitConnector>();
        connector.gameUnit.addPerk("emptyChest");
        LootSystem.rollAndDropLoot(connector, thrower, -1, true);
            connector.gameUnit.rpgUnit.objectStats[GameUnit.Category.Item][GameUnit.CompoundExtras.LootTableReference].asString = string.Empty;
    }

    void openChest()
    {
        GetComponentInChildren<MeshRenderer>().sharedMaterial = openMaterial;
        myBox.center = openCenter;
        objectController.boxColliderOriginalSize = openSize;
        chestSprite.transform.localPosition = openCenter;
        objectController.boxCollider.size = openSize;
    }

    void closeChest()
    {
        GetComponentInChildren<MeshRenderer>().sharedMaterial = closedMaterial;
        myBox.center = closedCenter;
        objectController.boxColliderOriginalSize = closedSize;
        chestSprite.transform.localPosition = closedCenter;
    }
}
