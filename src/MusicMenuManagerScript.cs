/*
 * Builds a selectable list of the audio playlist's music titles and plays the chosen one. Start
 * creates one panel per title in AudioManager.Playlist, fills it and records it in selections.
 * CurrentSelection switches the panels' on state and shows the play button only while a title is
 * chosen. PlaySelectedMusic unmutes the audio, refreshes the speaker control and plays the
 * selected title.
 */
using UnityEngine;
using CubedSnake.Controllers;
using CubedSnake.Managers;
using CubedSnake.Objects;

namespace CubedSnake
{
    public class MusicMenuManagerScript : ScrollViewContentManagerScript
    {
        [SerializeField]
        private GameObject musicMenuItemPanelAsset;
        [SerializeField]
        private GameObject playButton;
        private MusicMenuItemPanelControllerScript currentSelection;

        public MusicMenuItemPanelControllerScript CurrentSelection
        {
            get
            {
                return currentSelection;
            }
            set
            {
                // Assigning the current value does nothing. While the flag is false, nested
                // assignments are ignored, so toggling panels cannot start another selection
                // change.
                if (currentSelection != value && isCurrentSelectionSetable)
                {
                    isCurrentSelectionSetable = false;

                    foreach (MusicMenuItemPanelControllerScript selection in selections)
                    {
                        selection.IsOn = selection == value;
                    }

                    currentSelection = value;

                    UpdateButtonState();

                    isCurrentSelectionSetable = true;
                }
            }
        }

        public SpeakerControllerScript SpeakerController
        {
            get
            {
                // The speaker is looked up once and cached. If none exists, the search repeats on
                // every access.
                if (speakerController == null)
                {
                    speakerController = FindObjectOfType<SpeakerControllerScript>();
                }

                return speakerController;
            }
        }

        private SpeakerControllerScript speakerController;

        private System.Collections.Generic.List<MusicMenuItemPanelControllerScript> selections = new System.Collections.Generic.List<MusicMenuItemPanelControllerScript>();
        private bool isCurrentSelectionSetable = true;

        public static MusicMenuManagerScript Instance
        {
            get;
            private set;
        }

        private void UpdateButtonState()
        {
            if (playButton != null)
            {
                playButton.SetActive(currentSelection != null);
            }
        }

        public void PlaySelectedMusic()
        {
            if (currentSelection != null)
            {
                // Unmuting comes first so that the speaker visuals refreshed next show the unmuted
                // state before playback starts.
                AudioManager.IsMuted = false;

                if (SpeakerController != null)
                {
                    SpeakerController.UpdateVisuals();
                }

                AudioManager.PlayMusic(currentSelection.MusicTitle);
            }
        }

        private void OnEnable()
        {
            // Only the first enabled instance becomes Instance, and only that instance clears the
            // reference when disabled.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Start()
        {
            RectTransform selfRectTransform = GetComponent<RectTransform>();

            // Without the panel asset or a RectTransform on this object, no panels are built and
            // Resize is not called, so the list stays empty.
            if (musicMenuItemPanelAsset != null && selfRectTransform != null)
            {   
                foreach (MusicTitleObjectScript musicTitle in AudioManager.Playlist)
                {
                    GameObject musicMenuItemPanelAssetInstance = Instantiate(musicMenuItemPanelAsset);

                    if (musicMenuItemPanelAssetInstance != null)
                    {
                        MusicMenuItemPanelControllerScript musicMenuItemPanelController;

                        // Only panels that Add accepts are filled and become selectable.
                        if (Add<MusicMenuItemPanelControllerScript>(musicMenuItemPanelAssetInstance, out musicMenuItemPanelController))
                        {
                            musicMenuItemPanelController.Fill(musicTitle);

                            selections.Add(musicMenuItemPanelController);
                        }
                    }
                }

                Resize();
            }
        }
    }
}
