using UnityEngine;

/// <summary>
/// The player's items: the pack (GameData.ownedItems, indexed by Type) and the props in timed use.
/// Scene: one instance on a scene object (GameController reads GameProp.instance); no fields to
/// wire.
/// </summary>
public class GameProp : MonoBehaviour
{
    /// <summary>
    /// The shop's item slots 0..2 are cast to this, so the order must stay.
    /// </summary>
    public enum Type
    {
        SlowDown,
        Hide,
        Life,
        Magnet
    }

    // "Protect the car from crash for 10 seconds"; the magnet lasts as long.
    public const float propTime = 10f;

    public static GameProp instance;

    private int[] propsInPack = new int[GameData.ITEM_TYPE_COUNT];
    private float[] propsTimeLeft = new float[GameData.ITEM_TYPE_COUNT];

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Scaled time, so a prop's time stands still while the game is paused.
        for (int i = 0; i < propsTimeLeft.Length; i++)
        {
            if (propsTimeLeft[i] > 0)
                propsTimeLeft[i] -= Time.deltaTime;
        }
    }

    public void init()
    {
        // The same array GameData saves, so uses and purchases reach saveAllData too.
        propsInPack = GameData.ownedItems;
        reset();
    }

    public void buyProp(Type type, int count)
    {
        propsInPack[(int)type] += count;
    }

    public int getPropAmounts(Type type)
    {
        return propsInPack[(int)type];
    }

    public bool hasProp(Type type)
    {
        return propsInPack[(int)type] > 0;
    }

    public int[] getPropsInPack()
    {
        return propsInPack;
    }

    public void useProp(Type type)
    {
        if (!hasProp(type))
            return;

        propsInPack[(int)type]--;
        startProp(type);
    }

    /// <summary>
    /// Applies a prop without taking one from the pack (the road's magnet pickup).
    /// </summary>
    public void startProp(Type type)
    {
        EventManager.onUseItem(type);
        switch (type)
        {
            case Type.SlowDown:
                RoadController.instance.fog.hide(true);
                break;
            case Type.Hide:
            case Type.Magnet:
                propsTimeLeft[(int)type] = propTime;
                break;
            case Type.Life:
                // The revive itself is UISaveMe's.
                EventManager.onRecoverLife();
                break;
        }
    }

    public bool isPropUsing(Type type)
    {
        return propsTimeLeft[(int)type] > 0;
    }

    public void reset()
    {
        for (int i = 0; i < propsTimeLeft.Length; i++)
        {
            propsTimeLeft[i] = 0;
        }
    }
}
