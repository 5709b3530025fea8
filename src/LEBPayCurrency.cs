/*
 * Graph block that charges a price in one of two global currencies, which are held as static
 * PlayerController balances. When the balance is short it fires NoMoney and charges nothing;
 * otherwise it deducts the amount, plays the cash sound and fires Done.
 */
using System;

[System.Serializable]
public class LEBPayCurrency : LEBlockGameUnitOwned
{
    public LEBPayCurrency() : base() { }

    public override void setup()
    {
        addProperty("Currency", LEBlockPropertyType.PTString);
        addProperty("Amount", LEBlockPropertyType.PTInt);
        addSocket("NoMoney", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();

        var currency = getPropertyString("Currency");
        var amount = getPropertyInt("Amount");

        // A currency outside the two cases charges nothing and plays no sound, yet Done still
        // fires.
        switch(currency)
        {
            case "Salami":
                // Only a strictly smaller balance is refused, so paying exactly the balance is
                // allowed. With 100 Salami and Amount 30 the balance drops to 70; with Amount 150,
                // NoMoney fires and the balance stays at 100.
                if (PlayerController.globalSalami < amount)
                {
                    propagate("NoMoney");
                    return false;
                }

                PlayerController.globalSalami -= amount;
                EvilAudioManager.Self.PlaySFX("GLOBAL", "cashSound", EvilAudioManager.LoopType.NoLoop);
                break;
            case "DogCoins":
                if (PlayerController.globalDogCoins < amount)
                {
                    propagate("NoMoney");
                    return false;
                }

                PlayerController.globalDogCoins -= amount;
                EvilAudioManager.Self.PlaySFX("GLOBAL", "cashSound", EvilAudioManager.LoopType.NoLoop);
                break;
        }

        propagate("Done");

        return false;
    }

    public override string stringInfo()
    {
        return "Pay Currency";
    }

    public override void reset(bool reinitialize) { }

    public override string[] getPropertyOptions(string name)
    {
        if(name == "Currency")
            return new string[2] { "Salami", "DogCoins" };
        return null;
    }
}
