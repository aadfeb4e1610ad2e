using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Sushi
{
    public class SushiScreenController : MonoBehaviour
    {
        public float RoundStartTime { get; private set; }
        public float ShowDishesTimeout { get; private set; }
        public int AvailablePenalties { get; private set; }
        public Action lose;
        public Action win;
        // префаб блюда
        public GameObject dishPrefab;
        // позиции на которых будут появляться блюда
        public List<Transform> placeholders;
        // уровни сложности игр
        public List<Difficulty> difficulties;
        // список игровых блюд
        private List<Dish> dishes = new List<Dish>();
        // флаг позволяющий открычть блюдо
        private bool canOpen = true;
        // созданное блюдо которое еще не обработано
        private Dish lastOpenedDish;
        // текущий уровень
        private int currentLevel;

        private void Update()
        {
            // Input is ignored during the show phase. For example, a round started at 10s with a
            // 5s timeout accepts clicks only from 15s.
            if (RoundStartTime + ShowDishesTimeout > Time.time)
            {
                return;
            }

            // при клике по объекту
            if (Input.GetMouseButtonDown(0) && canOpen)
            {
                // раскидываем луч
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit = new RaycastHit();

                // если удачно
                if (Physics.Raycast(ray, out hit))
                {
                    Dish dish = hit.collider.GetComponent<Dish>();
                    // A dish already open, other than the pending one, is matched and takes no click.
                    if (dish == null || dish.IsOpened && dish != lastOpenedDish)
                    {
                        return;
                    }

                    // если второе открытое блюдо отличается от первого
                    if (lastOpenedDish != null && lastOpenedDish.SkinIndex != dish.SkinIndex)
                    {
                        // открываем его
                        dish.Open(1f);
                        // закрываем предыдущее блюдо
                        lastOpenedDish.Close(1f);
                        // сбрасываем значение блюда
                        lastOpenedDish = null;
                        // блокируем повторный клик
                        canOpen = false;
                        // Clicks come back after the same 1 second passed to Open and Close. Until
                        // then a third dish cannot be opened while the mismatched pair is shown.
                        StartCoroutine(EnableCanOpen(1f));
                        AvailablePenalties -= 1;
                        // Lose fires only once the count drops below zero. With 3 allowed
                        // penalties, the fourth mismatch loses.
                        if (lose != null && AvailablePenalties < 0)
                        {
                            lose();
                        }
                    }
                    else if (lastOpenedDish != null && lastOpenedDish.SkinIndex == dish.SkinIndex && lastOpenedDish != dish)// если второе открыто блюдо равно первому (при условии что это разные блюда)
                    {
                        // открываем его
                        dish.Open(0f);
                        // сбрасываем последнее блюдо
                        lastOpenedDish = null;
                        // Win is checked only after a match, since only a match can leave every
                        // dish open.
                        if (IsAllDishesOpened())
                        {
                            if (win != null)
                            {
                                win();
                            }
                        }
                    }
                    else
                    {
                        // Reached when no dish is pending or the pending dish is clicked again.
                        // This dish becomes the first of a pair.
                        dish.Open(0f);
                        lastOpenedDish = dish;
                    }
                }
                else// если раскидать луч не удалось, ничего не делаем
                {
                    return;
                }
            }

        }

        // перейти на след уровень
        public void NextLevel()
        {
            // The clamp holds the index at the last difficulty, so finishing the final level
            // replays it.
            currentLevel = Mathf.Clamp(currentLevel + 1, 0, difficulties.Count - 1);
            StartLevel(currentLevel);
        }

        // переиграть уровень
        public void RepeatLevel()
        {
            currentLevel = Mathf.Clamp(currentLevel, 0, difficulties.Count - 1);
            StartLevel(currentLevel);
        }


        // начать уровень заново
        public void RestartLevel()
        {
            StartLevel(currentLevel);
        }

        // получить награждение за пройденный уровень
        public int GetRewardAmount()
        {
            // This reads currentLevel, so it gives the reward of the level just played only before
            // NextLevel changes it.
            return difficulties[currentLevel].reward;
        }

        // "тассовать карты"
        private void Shuffle<T>(List<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                // Range with ints excludes the maximum, so k is in 0..n and an element may stay in
                // place.
                int k = UnityEngine.Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        // начать игру и создать поле
        private void StartLevel(int level)
        {
            // очищаем уровень перед запуском
            ClearLevel();

            // устанавливаем начало раунда
            RoundStartTime = Time.time;
            ShowDishesTimeout = difficulties[level].showTimeout;
            AvailablePenalties = difficulties[level].availablePenalties;

            // высчитываем количетсво блюд
            int skinAmountsOnLevel = Mathf.Clamp(difficulties[level].dishes * 2, 0, 18);

            // создаем блюда
            for (int i = 0; i < skinAmountsOnLevel; i++)
            {
                // создаем объект
                GameObject dish = Instantiate(dishPrefab, placeholders[i], false);

                // инициализиреум
                Dish dishScript = dish.GetComponent<Dish>();
                // задаем ему изображение
                dishScript.SetSkin(Mathf.FloorToInt(i / 2));
                // Indices 0 and 1 get skin 0, indices 2 and 3 get skin 1, and so on. Each dish
                // starts open for the show timeout so the player can memorise it.
                dishScript.Open(ShowDishesTimeout);
                // и заносим в список блюд
                dishes.Add(dishScript);
            }


            Shuffle(dishes);// перемещаем один раз
            Shuffle(dishes);// перемещаем два раза

            // Dishes are taken two at a time after shuffling and swap parents, so each moves to
            // another placeholder. This needs an even count, which holds because the count is a
            // doubled value clamped to 0..18.
            for (int i = 0; i < dishes.Count; i += 2)
            {
                Transform blockTransform = dishes[i].transform.parent;
                dishes[i].transform.parent = dishes[i + 1].transform.parent;
                dishes[i + 1].transform.parent = blockTransform;
                MakePositionRandom(dishes[i]);
                MakePositionRandom(dishes[i + 1]);
            }
        }


        // очистка уровня
        private void ClearLevel()
        {
            for (int i = 0; i < dishes.Count; i++)
            {
                // Destroy is deferred to the end of the frame. Clearing the list right after means
                // the new level's list holds only new dishes.
                Destroy(dishes[i].gameObject);
            }

            dishes.Clear();
        }


        // делаем случайную позицию и вращение
        private void MakePositionRandom(Dish dish)
        {
            // The offset lies within about ±0.1 local units on each axis, and the rotation within
            // ±5 degrees.
            float randX = UnityEngine.Random.value * 0.2f - 0.1f;
            float randY = UnityEngine.Random.value * 0.2f - 0.1f;
            dish.transform.localPosition = new Vector3(randX, randY);
            dish.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.value * 10f - 5f);
        }


        // проверка все ли открыто
        private bool IsAllDishesOpened()
        {
            for (int i = 0; i < dishes.Count; i++)
            {
                // An empty list counts as all opened.
                if (dishes[i].IsOpened == false)
                {
                    return false;
                }
            }

            return true;
        }

        IEnumerator EnableCanOpen(float _time)
        {
            yield return new WaitForSeconds(_time);
            canOpen = true;
        }
    }
}
