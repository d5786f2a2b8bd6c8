/*
 * Fades between a menu track and a randomly picked battle track using DOTween. The menu track
 * starts whenever the active scene becomes Main while that track is disabled. Only the latest
 * tween is kept in _tweener, and each scene change kills it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DesertWars {
	public class MusicController : MonoBehaviour {

		[SerializeField] private AudioSource _menuMusic;
		[SerializeField] private AudioSource[] _battleMusic;

		private Tweener _tweener;
		private AudioSource currentMusic;

		void Start() {
			SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
			// Runs the handler once for the scene active at start, since activeSceneChanged fires
			// only on later changes.
			SceneManagerOnActiveSceneChanged(SceneManager.GetActiveScene(), SceneManager.GetActiveScene()); 
		}

		void SceneManagerOnActiveSceneChanged(Scene arg0, Scene scene) {
			KillTweener();
			if (!_menuMusic.enabled && scene.name == "Main") {
				PlayMenuMusic();
			}
		}

		public void PlayMenuMusic() {
			StopMusic();
			currentMusic = _menuMusic;
			currentMusic.enabled = true;
			_tweener = currentMusic.DOFade(1f, 1f);
		}

		public void PlayRandomBattleMusic() {
			StopMusic();
			currentMusic = _battleMusic[Random.Range(0, _battleMusic.Length)];
			currentMusic.enabled = true;
			_tweener = currentMusic.DOFade(1f, 1f);
		}

		public void StopMusic() {
			// Captures the source in a local so the completion callback disables the track that
			// faded, even if currentMusic changes meanwhile.
			AudioSource music = currentMusic;
			if (music == null) {
				return;
			}
			_tweener = music.DOFade(0f, 1f).OnComplete(() => {
				music.enabled = false;
			});
		}

		void KillTweener() {
			if (_tweener != null) {
				_tweener.Kill();
				_tweener = null;
			}
		}
	}
}
