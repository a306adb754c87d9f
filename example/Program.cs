using UnityEngine;

Scenes.Register();
