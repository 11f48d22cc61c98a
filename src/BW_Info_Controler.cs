/*
 * Keeps a static, growable list of information panels and forwards display strings to the ones
 * that are printers. It can send to all printers or only to those with a matching name. Each
 * panel's Start sets its type and position from its transform, runs its own init, then registers
 * itself. Awake empties the list, so it must run before any panel registers.
 */
using UnityEngine;

//single object

public class BW_Info_Controler : MonoBehaviour
{
    public const string INFO_CONTROLER_NAME = "BW_Info_Controler";
    /// <summary>
    /// Not const, because addListener doubles it. Awake then allocates at whatever size it last
    /// reached.
    /// </summary>
    private static int INFOS_MAX_NUMBER = 16;

    private static int infosTail;
    private static BW_Infomations[] infos;

    void Awake()
    {
        infos = new BW_Infomations[INFOS_MAX_NUMBER];
        // The panels of an earlier load of the scene are gone with it.
        infosTail = 0;
        name = INFO_CONTROLER_NAME;
    }

    public static void addListener(BW_Infomations newInfo)
    {
        // Doubles the capacity when the array is full. For example, the 17th panel grows 16 to 32,
        // copies the 16 existing entries, and is stored at index 16.
        if (infosTail >= INFOS_MAX_NUMBER)
        {
            INFOS_MAX_NUMBER *= 2;
            BW_Infomations[] newInfos = new BW_Infomations[INFOS_MAX_NUMBER];
            for (int i = 0; i < infosTail; ++i)
            {
                newInfos[i] = infos[i];
            }
            infos = newInfos;
        }
        infos[infosTail++] = newInfo;
    }

    void Start()
    {
    }

    void Update()
    {

    }

    public static void display(string str)
    {
        for (int i = 0; i < infosTail; ++i)
        {
            // Only entries typed as printers receive the string. Other panel kinds are skipped.
            if (infos[i].infoType == BW_INFO_TYPE.BW_INFO_PRINTER)
            {
                ((BW_Info_Printer)infos[i]).display(str);
            }
        }
    }

    public static void display(string name, string str)
    {
        for (int i = 0; i < infosTail; ++i)
        {
            // Every printer whose infoName equals name gets the string, so duplicate names all
            // display it.
            if (infos[i].infoType == BW_INFO_TYPE.BW_INFO_PRINTER && infos[i].infoName == name)
            {
                ((BW_Info_Printer)infos[i]).display(str);
            }
        }
    }
}

public abstract class BW_Infomations : MonoBehaviour
{
    public const int BW_INFO_COMMON_BUTTON_HEIGHT = 30;
    public const int BW_INFO_COMMON_BUTTON_WIDTH = 50;

    public string infoName;
    public string infoClass;
    public BW_INFO_TYPE infoType;

    protected Vector2 _position;
    public Vector2 position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
            // The stored position is a 0–1 fraction with y measured from the bottom. For example,
            // (0.5, 0.25) on an 800x600 screen gives a screen point of (400, 450).
            _screenPosition.x = _position.x * Screen.width;
            _screenPosition.y = (1 - _position.y) * Screen.height;
        }
    }
    protected Vector2 _screenPosition;
    public virtual Vector2 screenPosition
    {
        get
        {
            return _screenPosition;
        }
        set
        {
            _screenPosition = value;
            // This is the inverse of the position setter, so both fields always describe the same
            // point.
            _position.x = _screenPosition.x / Screen.width;
            _position.y = 1 - _screenPosition.y / Screen.height;
        }
    }
    protected bool isPaused;
    protected bool isHided;

    void Start()
    {
        // infoType is set before init, so a subclass's init can replace it. Registration happens
        // afterwards.
        infoType = BW_INFO_TYPE.BW_INFO;
        isPaused = isHided = false;
        // The transform's x and y are read as screen fractions, not world units.
        position = new Vector2((transform.position).x, (transform.position).y);
        init();
        addListener();
    }
    public void pause()
    {
        // Each call flips the pause state rather than setting it.
        isPaused = !isPaused;
    }

    protected abstract void init();

    protected abstract void addListener();

    public abstract void show();

    public abstract void hide();
}
