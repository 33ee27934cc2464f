// The start: what the engine does with the boot scene. It makes the scene's two objects, the
// "Platform" object that the Android side sends its callbacks to and the one carrying
// m_InitiateSceneManager, then runs frames until the game asks for its next scene.
using UnityEngine;

new GameObject("Platform").AddComponent<Platform>();
new GameObject("InitiateSceneManager").AddComponent<m_InitiateSceneManager>();
for (int frame = 0; frame < 600 && Application.loadedLevelName == ""; frame++)
	UnityHost.Step(1f / 30f);
