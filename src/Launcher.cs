/*
 * Delays construction of Main until the game's content database looks populated. Awake subscribes
 * to scene loads, and a main menu scene starts a coroutine that polls the database up to 60 times
 * at half-second intervals, counting non-null props and weapons. The shared started flag makes
 * Main get built at most once, and OnDestroy unsubscribes the handler.
 */
using System;

using System.Collections;




using BepInEx;

using VallaTec;

using TeamGrad.BeeEngine.Game.Factions;

using UnityEngine;

using UnityEngine.SceneManagement;



namespace VallaTec

{
    [BepInPlugin("examplemodder.militaryforces", "Military Forces", "1.6.0")]

    [BepInDependency("teamgrad.beecreative", BepInDependency.DependencyFlags.HardDependency)]

    public class Launcher : BaseUnityPlugin
    {

        /// <summary>
        /// Set once Main is created; it blocks any later menu load from starting or continuing a
        /// poll.
        /// </summary>
        bool started;
        void Awake()

        {
            SceneManager.sceneLoaded += OnSceneLoaded;

            Debug.Log("[Military Forces] 1.6.0 waiting for the main menu/content scene.");
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (!started && (scene.name == "MainMenu_Farmer" || scene.name == "MainMenu"))
                StartCoroutine(WaitForContentAndStart());
        }

        IEnumerator WaitForContentAndStart()
        {

            if (started) yield break;

            // The worst case is 60 attempts × 0.5 s, about 30 seconds. Re-checking started lets a
            // second coroutine, started by a later menu load, stop once another one has succeeded.
            for (int attempt = 0; attempt < 60 && !started; attempt++)

            {

                try

                {

                    var props = Utilities.database.GetCharacterProps();

                    var weapons = Utilities.database.GetWeapons();

                    int propCount = 0;

                    foreach (var p in props)

                    {

                        if (p != null) propCount++;

                    }

                    int weaponCount = 0;

                    foreach (var w in weapons)

                    {

                        if (w != null) weaponCount++;

                    }

                    // Logs on attempts 0, 5, 10 and so on, so a message appears about every 2.5
                    // seconds.
                    if (attempt == 0 || attempt % 5 == 0)

                        Debug.Log("[Military Forces] Content check: props=" + propCount + ", weapons=" + weaponCount + ", attempt=" + (attempt + 1));



                    // Both counts must reach their minimum. Null entries are not counted.
                    if (propCount >= 1000 && weaponCount >= 250)

                    {

                        // This is set before Main is constructed, so an exception from its
                        // constructor still ends the loop.
                        started = true;

                        Debug.Log("[Military Forces] Content ready. Registering final faction before sandbox UI.");

                        new Main();

                        yield break;

                    }

                }

                catch (Exception ex)

                {

                    if (attempt == 0 || attempt % 5 == 0)

                        Debug.LogWarning("[Military Forces] Startup check failed; retrying: " + ex.Message);

                }

                // Reached after a failed check or when the counts are too low.
                yield return new WaitForSeconds(0.5f);

            }

            if (!started) Debug.LogError("[Military Forces] Content was not ready within the startup window; faction was not registered.");

        }
    }

}
