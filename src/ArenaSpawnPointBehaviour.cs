/*
 * Rolls loot from the named drop table once at this object's position, using the active level's
 * signature tagset and tier. The table name is stored in and read from scene save data, and an
 * editor window lets it be chosen from the known loot tables.
 */
using System.Collections;

using UnityEngine;

public class ArenaSpawnPointBehaviour : MonoBehaviour {
    public string dropTable;

    void Start () {
        StartCoroutine(spawn());
    }

    private IEnumerator spawn() {
        // The roll waits until the end of the frame in which Start ran.
        yield return Yielders.EndOfFrame;

        LootSystem.rollAndDropLoot(
            dropTable,
            transform.position,
            null,
            BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset,
            BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier,
            -1,
            false);
    }

    public void OnSaveScene(SavedataProperties properties) {
        properties.setString("ArenaSpawnPoint.dropTable", dropTable);
    }
    public void OnLoadScene(SavedataProperties properties) {
        // If the key is missing, dropTable becomes null.
        dropTable = properties.getString("ArenaSpawnPoint.dropTable" , null);
    }


    public void OnEditorGUI() {
        windowRect = GUI.Window(674, windowRect, window, "Spawn");
        LEGUIHelper.updateGUI();
    }

    private void window(int id) {
        // Only the top 20-pixel strip of the window drags it.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();
        // The chosen value is assigned both from the return value and from the change callback.
        dropTable = LEGUIHelper.listField("DropTable", dropTable, LootTable.getLootTables(), delegate(string value , object param) {
            dropTable = value;
        });
        GUILayout.EndVertical();
    }

    private Rect windowRect = new Rect(100, 100, 250, 250);
}
