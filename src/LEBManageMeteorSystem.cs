/*
 * Graph block that starts or stops a meteor rain system keyed by SystemId. When EnableMeteors is
 * set, it builds a MeteorRainSystem from the delay range, bullet, payload and hit tag and
 * registers it with BelsalorGameplay; otherwise it removes the system stored under that id. Done
 * fires in both cases.
 */
using System;


[System.Serializable]
public class LEBManageMeteorSystem : LEBlockGameUnitOwned
{
    public LEBManageMeteorSystem() : base() { }

    public override void setup()
    {
        addProperty("EnableMeteors", LEBlockPropertyType.PTBool);
        addProperty("SystemId", LEBlockPropertyType.PTString);
        addProperty("MinDelay", LEBlockPropertyType.PTFloat);
        addProperty("MaxDelay", LEBlockPropertyType.PTFloat);
        addProperty("Bullet", LEBlockPropertyType.PTString);
        addProperty("Payload", LEBlockPropertyType.PTString);
        addProperty("HitTag", LEBlockPropertyType.PTString);

        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        if(getPropertyBool("EnableMeteors"))
        {
            var hitTag = getPropertyString("HitTag");
            // An empty HitTag is passed as null, so the system gets no tag rather than an empty
            // one.
            if(hitTag == string.Empty)
            {
                hitTag = null;
            }            

            BelsalorGameplay.Self.addMeteorSystem(
                getPropertyString("SystemId"),
                new MeteorRainSystem(
                    getPropertyFloat("MinDelay"),
                    getPropertyFloat("MaxDelay"),
                    getPropertyString("Bullet"),
                    getPropertyString("Payload"),
                    hitTag));
        }
        else
        {
            // Removal uses the same SystemId, so the id used to disable a system must match the
            // one used to enable it.
            BelsalorGameplay.Self.removeMeteorSystem(getPropertyString("SystemId"));
        }

        propagate("Done");

        return false;
    }

    public override string stringInfo()
    {
        return "Manage Meteor System";
    }

    public override void reset(bool reinitialize) { }
}
