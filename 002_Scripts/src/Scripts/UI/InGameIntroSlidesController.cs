using BriveNex.UI;
using System.Collections;
using UnityEngine;


// Handles processing of a series of howtoplay windows, and waits for audio clips to end before pushing to the next.
public class InGameIntroSlidesController : UIController
{
    [SerializeField]
    private GameObject[] _howToPlayContainers = null;   // A list of containers that need showing to player in order.

    [SerializeField]
    private AudioClip[] _audioClips = null;             // List of audio clips that need playing in order.

    private Animator _animator = null;
    private AudioSource _audioSource = null;

    // Animator triggers for the intro sequence.
    private const string INTRO_SEQUENCE_TAG = "intro";
    private const string INTRO_SEQUENCE_SKIP_TAG = "skip";

    private bool _slideShowActive = false;
    private int _slideShowSlideIndex = 0;

    private bool _playerSkipped = false;

    
    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);

        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // Check if the slide show is transition to the next window
        if (_slideShowActive && !_audioSource.isPlaying)
        {
            StartCoroutine(ProcessNextScreen());
        }
    }

    private IEnumerator ProcessNextScreen()
    {
        if (_slideShowSlideIndex + 1 >= _howToPlayContainers.Length)
        {
            InGameFadeOverlayUIController.Instance.FadeOut(time: 1.0f, callback: QuestManager.NewGame);
            _slideShowActive = false;
            yield return 0;
            yield break;
        }

        _audioSource.clip = _audioClips[_slideShowSlideIndex + 1];

        ulong delay = 44100u; // A 1 second delay (in samples) before the next clip plays.

        if (_playerSkipped)
        {
            delay = 0u;
        }

        _audioSource.Play(delay);

        if (!_playerSkipped)
        {
            yield return new WaitForSeconds(1.0f);
        }

        _howToPlayContainers[_slideShowSlideIndex].gameObject.SetActive(false);
        ++_slideShowSlideIndex;
        _howToPlayContainers[_slideShowSlideIndex].gameObject.SetActive(true);

        _playerSkipped = false;
    }

    public void OnIntroAnimation()
    {
        _slideShowSlideIndex = 0;
        _howToPlayContainers[_slideShowSlideIndex].gameObject.SetActive(true);
        _audioSource.clip = _audioClips[_slideShowSlideIndex];
        _audioSource.Play();

        _slideShowActive = true;
    }
    

    public void OnPlayClip(AudioClip audioClip)
    {
        _audioSource.clip = audioClip;
        _audioSource.Play();
    }

    public void PlayIntroSequence()
    {
        _animator.SetTrigger(INTRO_SEQUENCE_TAG);
    }

    public void OnPlayerSkip()
    {
        if (_slideShowActive)
        {
            _playerSkipped = true;
            StopAllCoroutines();
            StartCoroutine(ProcessNextScreen());
        }
        else
        {
            _animator.SetTrigger(INTRO_SEQUENCE_SKIP_TAG);
        }
    }
}
