/*
 * Builds the girl's daily schedule scroll. It destroys the buttons and zone labels it made before,
 * sizes the content from the room and zone counts, then places a time label per zone and a button
 * per room in a downward zigzag. Each button gets its scheduled hour, end hour, regime index and
 * row, and each zone's buttons are then reordered by hour. SetScroll moves the scrollbar to the
 * chibi's row, or to the opened room during the tutorial. ShowRoomInfoWindow remembers the
 * ButtonRoom that opened the info window, so PressPeep can load that room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// Генерация расположения кнопок в зависимости от рандомного или заданного расписания.
/// </summary>
public class RegimeScroll : MonoBehaviour
{
    [SerializeField] RectTransform contentRect;
    [SerializeField] Scrollbar scrollbar;
    [SerializeField] Transform path;
    [SerializeField] float intervalY = 400;
    [SerializeField] float intervalYZone = 300;
    [SerializeField] float intervalX = 250;
    [SerializeField] GameObject zonaTimePrefab;
    [SerializeField] GameObject windowRoomInfo;
    [SerializeField] Image roomIcon;
    [SerializeField] ButtonUnlockRoom buttonUnlockRoom;
    GameController gameController;
    RegimeConfigurator regimeConfigurator;
    /// <summary>
    /// Latched on the first room whose scheduled hour lies after now; reset on each rebuild.
    /// </summary>
    bool currentRoomFound;
    ButtonRoom buttonRoomInfo;
    public ButtonRoom ButtonRoomInfo { get { return buttonRoomInfo; } }

    /// <summary>
    /// Everything RecreateElements instantiates is kept here so the next rebuild can destroy it.
    /// </summary>
    public List<GameObject> buttons = new List<GameObject>();
    public List<GameObject> icons = new List<GameObject>();

    /// <summary>
    /// Total rooms across all of the current girl's zones; SetScroll also uses it.
    /// </summary>
    int countRooms;

    void Start()
    {
        gameController = FindObjectOfType<GameController>();
        regimeConfigurator = FindObjectOfType<RegimeConfigurator>();
        // Runs in Start because it needs both gameController and regimeConfigurator.
        RecreateElements();
        
    }

    void OnEnable()
    {
        // The coroutine yields before reading gameController, so by then Start has assigned it,
        // even on the first enable.
        StartCoroutine(SetScroll());
    }

    public void RecreateElements()
    {
        foreach (var button in buttons)
        {
            Destroy(button.gameObject);
        }
        foreach (var icon in icons)
        {
            Destroy(icon.gameObject);
        }
        buttons.Clear();
        icons.Clear();
        currentRoomFound = false;
        int girlNumber = System.Convert.ToInt32(gameController.GirlName);
        countRooms = 0; 
        //количество комнат рассчитать, до расчета расположить кнопки времени по зонам на три места другие слева направо по очереди по зонам
        foreach (var _zone in regimeConfigurator.GirlZones(girlNumber).Zones)
        {
            foreach (var _room in _zone.ZonaRooms)
            {
                countRooms++;
            }
        }
        //просчитать высоту содержимого скрола как две структуры ниже + колво комнат * интервал
        contentRect.sizeDelta = new Vector2(0, intervalY * countRooms + intervalY * 2 + intervalYZone * regimeConfigurator.GirlZones(girlNumber).Zones.Length);
        //высчитываем начальную позицию прогрессора
        path.localPosition = -Vector2.right * 512 - Vector2.up * (1400 + intervalY);
        //считаем расположение через зоны с расписанием и без и добавляем к ним комнаты
        float _hour = System.DateTime.Now.Hour;
        float _minute = System.DateTime.Now.Minute / 60f;
        float _second = System.DateTime.Now.Second / 3600f;
        // Fractional current hour, e.g. 9:15:00 gives 9.25.
        float _time = _hour + _minute + _second;
        int numberRoom = 0;
        // y is the row index across all zones, and numberRoom is the zone index.
        int y = 0;
        foreach (var _zone in regimeConfigurator.GirlZones(girlNumber).Zones)
        {
            Transform[] _buttonsTransforms = new Transform[_zone.ZonaRooms.Length];
            int _buttonNumber = 0;
            //генерим время для зоны
            GameObject _zonaTime = Instantiate(zonaTimePrefab);
            icons.Add(_zonaTime);
            // Odd rows put the label at -intervalX, while their buttons sit at +intervalX; the
            // label is half a zone interval above the zone's first row, e.g. zone 0 gives label
            // (250, -1050) and button (-250, -1200).
            float _x = y / 2.0f != Mathf.Floor(y / 2.0f) ? -intervalX : intervalX; 
            float _y = -intervalY*y - intervalY*3 - intervalYZone*numberRoom + intervalYZone * 0.5f; //интервал по высоте между комнатами
            _zonaTime.transform.SetParent(contentRect, false);
            _zonaTime.transform.localPosition = new Vector3(_x, _y);
            _zonaTime.transform.localScale = Vector3.one;
            string _timeString = FloatToTime(_zone.TimeIn) + " - " + FloatToTime(_zone.TimeOut);
            _zonaTime.GetComponentInChildren<Text>().text = _timeString;
            float _randAngle = Random.Range(-10, 10);
            _zonaTime.transform.localRotation = Quaternion.Euler(0, 0, _randAngle);
            _zonaTime.GetComponent<ZonaTime>().SetIcon(numberRoom);
            foreach (var _room in _zone.ZonaRooms)
            {
                //генерим расположение комнат
                GameObject _buttonPrefab = GetButtonPrefab(_room.Name);
                GameObject _button = Instantiate(_buttonPrefab);
                buttons.Add(_button);
                _x = y / 2.0f != Mathf.Floor(y / 2.0f) ? intervalX : -intervalX;
                // Each row drops by intervalY, and each earlier zone adds intervalYZone; e.g. row
                // 4 in zone 1 gives -1600 - 1200 - 300 = -3100.
                _y = -intervalY * y - intervalY * 3 - intervalYZone * numberRoom; //интервал по высоте между комнатами
                _button.transform.SetParent(contentRect, false);
                _button.transform.localPosition = new Vector3(_x, _y);
                _button.transform.localScale = Vector3.one;
                _randAngle = Random.Range(-10, 10);
                _button.transform.localRotation = Quaternion.Euler(0, 0, _randAngle);
                //проверка на текущую комнату в сцене
                float _hourOfRoom = -1;
                int _numberInScroll = 0;
                bool _roomFound = false;
                // The hour comes from the last regime entry for this room inside the zone's
                // window, while _numberInScroll counts the entries before the first such match,
                // giving the room's index in the regime list.
                foreach (var _regime in gameController.regimes[gameController.CurrentRegime].regimes[girlNumber].girlsRegimes)
                {
                    if (_regime.RoomName == _room.Name && _regime.Hour >= _zone.TimeIn && _regime.Hour < _zone.TimeOut)
                    {
                        _hourOfRoom = _regime.Hour;
                        _roomFound = true;
                    }
                    if (!_roomFound)
                    {
                        _numberInScroll++;
                    }
                }
                if (!_roomFound)
                {
                    // -1 marks a room with no scheduled hour in this zone.
                    _numberInScroll = -1;
                }
                if (_hourOfRoom > _time && !currentRoomFound)
                {
                    currentRoomFound = true;
                }
                //закидываем значения часов активации комнат
                ButtonRoom _buttonRoom = _button.GetComponent<ButtonRoom>();
                // Rooms with an hour show it as h:mm, or "?" for Changing and LateDinner; the rest
                // hide the time label's parent.
                if (_hourOfRoom > -1)
                {
                    _buttonRoom.TimeText.text = FloatToTime(_hourOfRoom);
                    if(_room.Name == "Changing" || _room.Name == "LateDinner")//если это комнаты в которые только заходили случайно, то и в меню не индицируем их
                    {
                        _buttonRoom.TimeText.text = "?";
                    }
                }
                else 
                {
                    _buttonRoom.TimeText.transform.parent.gameObject.SetActive(false); 
                }
                _buttonRoom.NumberInScroll = y;
                _buttonRoom.NumberInRegime = _numberInScroll;
                _buttonRoom.TimeIn = _hourOfRoom;
                // The end is the next regime hour after TimeIn, or 24; for TimeIn -1 it becomes
                // the earliest regime hour.
                _buttonRoom.TimeOut = FindTimeOut(_buttonRoom.TimeIn);
                _buttonRoom.NumberZona = numberRoom;
                y++;
                _buttonsTransforms[_buttonNumber] = _button.transform;
                _buttonNumber++;
            }
            //Первышафлить кнопки через сортировку их компонентов
            SortZona(_buttonsTransforms);
            numberRoom++;
        }
        Invoke("SetScroll", 0);
        StartCoroutine(SetScroll());
    }

    /// <summary>
    /// A bubble sort of at most 10 passes, enough to fully order 11 buttons, that swaps world
    /// positions, not hierarchy. Scheduled rooms end in ascending hour, and -1 rooms drift to the
    /// end; e.g. hours -1, 9, 7 become 7, 9, -1. NumberInScroll is swapped back, so each row number
    /// stays with its place on screen.
    /// </summary>
    void SortZona(Transform[] _buttonsTransforms)
    {
        for (int outer = 0; outer < 10; outer++)
        {
            for (int inner = 0; inner < _buttonsTransforms.Length - 1; inner++)
            {
                if (_buttonsTransforms[inner].GetComponent<ButtonRoom>().TimeIn > _buttonsTransforms[inner + 1].GetComponent<ButtonRoom>().TimeIn && _buttonsTransforms[inner + 1].GetComponent<ButtonRoom>().TimeIn != -1
                    || _buttonsTransforms[inner].GetComponent<ButtonRoom>().TimeIn == -1)
                {
                    Transform t1 = _buttonsTransforms[inner];
                    Vector3 t1Buf = t1.position;
                    Transform t2 = _buttonsTransforms[inner + 1];
                    int _number1 = _buttonsTransforms[inner].GetComponent<ButtonRoom>().NumberInScroll;
                    int _number2 = _buttonsTransforms[inner + 1].GetComponent<ButtonRoom>().NumberInScroll;
                    _buttonsTransforms[inner].position = t2.position;
                    _buttonsTransforms[inner + 1].position = t1Buf;
                    _buttonsTransforms[inner] = t2;
                    _buttonsTransforms[inner + 1] = t1;
                    _buttonsTransforms[inner].GetComponent<ButtonRoom>().NumberInScroll = _number1;
                    _buttonsTransforms[inner + 1].GetComponent<ButtonRoom>().NumberInScroll = _number2;
                }
            }
        }
    }

    /// <summary>
    /// Returns the prefab of the last matching room property, or null for an unknown name.
    /// </summary>
    GameObject GetButtonPrefab(string _roomName)
    {
        GameObject _button = null;
        foreach (var _roomPropeties in gameController.roomPropetries)
        {
            if (_roomPropeties.RoomName == _roomName)
            {
                _button = _roomPropeties.buttonPrefab;
            }
        }
        return _button;
    }

    /// <summary>
    /// Earliest regime hour strictly after _timeIn, capped at 24; e.g. hours 8, 12 and 18 with
    /// _timeIn 12 give 18, and _timeIn 18 gives 24.
    /// </summary>
    public float FindTimeOut(float _timeIn)
    {
        int _girlNumber = System.Convert.ToInt32(gameController.GirlName);
        float _timeOut = 24;
        foreach (var _regime in gameController.regimes[gameController.CurrentRegime].regimes[_girlNumber].girlsRegimes)
        {
            if (_regime.Hour > _timeIn && _regime.Hour < _timeOut)
            {
                _timeOut = _regime.Hour;
            }
        }
        return _timeOut;
    }

    IEnumerator SetScroll()
    {
        yield return new WaitForSeconds(0f);
        int _numberInScroll = gameController.ChibRoomInScroll;
        if (PlayerPrefs.HasKey("TutorialCompleted") == false)//если не пройдено обучение, то гнать девушку в спальню (обнуление кеша выходит будет не совсем корректно после окончания обучения, впрочем)
        {
            _numberInScroll = gameController.OpenedRoomInRegime;
        }
        // Rows after 2 are shifted by one; e.g. row 5 becomes 6, and with 10 rooms the value is 1
        // - 4/6 ≈ 0.33.
        if (_numberInScroll > 2)
        {
            _numberInScroll++;
        }
        // Maps a row to the scrollbar from the top: row 2 gives 1, row countRooms-2 gives 0. With
        // 4 rooms or fewer the divisor is kept at 1.
        scrollbar.value = Mathf.Clamp(1 - (_numberInScroll - 2) / (float)Mathf.Max(1, countRooms - 4), 0, 1);

    }

    /// <summary>
    /// Converts fractional hours to h:mm and wraps 24 to 0, e.g. 7.5 gives "7:30" and 24 gives
    /// "0:00".
    /// </summary>
    string FloatToTime(float _time)
    {
        string _hour = Mathf.FloorToInt(_time).ToString();
        
        if(_hour == "24")
        {
            _hour = "0";
        }
        // The fraction of the hour in minutes, e.g. .75 gives "45".
        string _minutes = ((_time - Mathf.FloorToInt(_time)) * 60).ToString("f0");
        if (_minutes.Length == 1)
        {
            _minutes = "0" + _minutes;
        }
        return _hour + ":" + _minutes;
    }

    /// <summary>
    /// Remembers the opening button so LoadRoom and PressPeep act on that room, then refreshes the
    /// unlock button.
    /// </summary>
    public void ShowRoomInfoWindow(Sprite _roomIcon, ButtonRoom _buttonRoom)
    {
        windowRoomInfo.SetActive(true);
        roomIcon.sprite = _roomIcon;
        buttonRoomInfo = _buttonRoom;
        buttonUnlockRoom.UpdateState();
    }

    public void HideInfoWindow()
    {
        windowRoomInfo.SetActive(false);
    }

    /// <summary>
    /// Loads the remembered room, then closes the info window.
    /// </summary>
    public void PressPeep()
    {
        LoadRoom();
        HideInfoWindow();
    }

    /// <summary>
    /// buttonRoomInfo stays null until ShowRoomInfoWindow has been called.
    /// </summary>
    public void LoadRoom()
    {
        buttonRoomInfo.LoadRoom();
    }

}
