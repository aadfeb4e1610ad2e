/*
 * Schedules local notifications through UTNotifications, taking their texts from the PushUps CSV
 * grid, with the column chosen by the current language and {0} replaced by the user name. Start
 * initialises the manager and, 20 seconds later, begins a cycle that reruns every 25 seconds. Each
 * run schedules messages under ids 1, 2 and 3. A purchase attempt stops the cycle and cancels
 * those ids until OnEndTryPurchase restarts it.
 */
using UnityEngine;

namespace Core {

    public class PushNotificator : LoaderCsv {
        [SerializeField]
        private string textAssetName = "PushUps";
        [SerializeField]
        private string[] roomNames = new string[8];
        private GameController gameController;
        private void Awake() {
            // FindObjectsOfType counts this instance too, so any notifier that arrives when one
            // already exists removes its own GameObject.
            if (FindObjectsOfType<PushNotificator>().Length > 1) {
                Destroy(gameObject);
            }
            // GameController
            gameController = FindObjectOfType<GameController>();
            // Init
            UpdateCsv(textAssetName);

            DontDestroyOnLoad(this);
        }
        private string GetWords(int line) {
            return string.Format(Box(gameController.CurrentLanguage, line), gameController.UserName);
        }
        private void Start() {
            Initialize();
            Invoke("SendNotifications", 20.0f);
        }

        public void SendPush(int _id, string _message, int _time) {

            string title = "Naoko";
            // GirlName holds a digit string, and any value but "1" or "2" keeps the default title.
            // The lower-cased title doubles as the notification profile name.
            if (gameController.GirlName == "1") {
                title = "Una";
            }
            if (gameController.GirlName == "2") {
                title = "Izumi";
            }
            ScheduleLocalNotification(_id, _time, title, _message, title.ToLower());

        }

        // Инициализация
        private void Initialize() {
            bool success = UTNotifications.Manager.Instance.Initialize(true, 0, false);
            if (success) {
                UTNotifications.Manager.Instance.SetBadge(0);
            }
        }

        // Отправка уведомлений
        private void ScheduleLocalNotification(int _id, int _seconds, string _title, string _text, string _profile) {
            UTNotifications.Manager.Instance.ScheduleNotification(_seconds, _title, _text, _id, null, _profile, -1, null);
        }

        // Отмена отправленного сообщения
        private void CancelNotification(int _id) {
            UTNotifications.Manager.Instance.CancelNotification(_id);
        }

        // Запускается через 20 секунд после старта, затем каждые 25 секунд
        private void SendNotifications() {
            // Установка Ограничения 09:00-22:00
            int hourPush = System.DateTime.Now.Hour;
            if (hourPush > 8 && hourPush < 22) {
                // Домашнее сообщение
                SendPush(1, GetWords(Random.Range(90, 120)), 7200);      // сообщение TXT 90-120
                SendPush(3, GetWords(Random.Range(121, 135)), 24*60*60-15*60);      // сообщение TXT 121-135
            }
            // Обратное время
            string nextRoom = gameController.NextRoom();
            int line = 1;
            foreach (string roomName in roomNames) {
                if (roomName == nextRoom) {
                    string message = GetWords(Random.Range(line, line + 8));            // сообщение TXT 1-8
                    int secondsToNextRoom = (int)gameController.TimeToNextRoom;
                    // A room due within a minute gets no message, and the same 9-to-21 hour window
                    // applies.
                    if (secondsToNextRoom > 60 && hourPush > 8 && hourPush < 22) {
                        SendPush(2, message, secondsToNextRoom);
                    }
                }
                line += 8;
            }


            // Re-invoking itself by name keeps the cycle going until CancelInvoke stops it.
            Invoke("SendNotifications", 25.0f);
        }

        // Начало начала покупки - отключить малиновые звонки
        public void OnStartTryPurchase() {
            // Stops the cycle and clears all three notification ids used by SendNotifications.
            CancelInvoke();
            CancelNotification(1);
            CancelNotification(2);
            CancelNotification(3);
        }
        // Окончание покупки - включить пуши
        public void OnEndTryPurchase() {
            // Restarts the cycle OnStartTryPurchase stopped.
            Invoke("SendNotifications", 25.0f);
        }
    }
}
