/*
 * Journal screen kept as a single reused instance. create loads it from resources the first time,
 * then reactivates it, and closing only hides it.
 */
using UnityEngine;

public class JournalInterface : GameInterface
{
    public static JournalInterface self;

    public static JournalInterface create(GamePlayManager.PlayerEntity ownerPlayerEntity)
    {
        // Instantiated once; later calls reactivate the same instance and rebind its owner.
        if (self == null)
        {
            GameObject prefab = (GameObject)Instantiate(Resources.Load("GuiPrefabs/JournalInterface"));
            self = prefab.GetComponent<JournalInterface>();
        }
        else
        {
            self.gameObject.SetActive(true);
        }
        self.ownerPlayerEntity = ownerPlayerEntity;

        self.init();

        GameInterface.isInterfaceOpen = true;

        return self;
    }

    public override void closeInterface()
    {
        base.closeInterface();
        // Hidden rather than destroyed so self stays valid for the next create.
        self.gameObject.SetActive(false);
    }

    void init()
    {
    }

    void Update()
    {
    }


}
