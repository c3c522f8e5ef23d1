/*
 * Tints a directional light by who owns the sector at the centre of the screen. At most once every
 * checkingTimePeriod of CGC.time, Update casts a ray through the viewport centre against the
 * floor-piece layers. It uses the first hit BoundPoint whose sector has a building and picks that
 * point's local, enemy or neutral colour. ChangeColors starts a transition, and while it runs
 * Update only blends the light, skipping the raycast.
 */
using UnityEngine;

namespace Cult
{
	public class DirectionalLightOnSectorChanger: MonoBehaviour
	{
		public Light directionalLight;
		Color actualColor;
		bool changingColors;
		public float transitionTime =0.5f;
		public float checkingTimePeriod =0.2f;
		float lastTime;
		Coroutine changer;
		Color tempColor;
		Color targetColor;
		float interpolationLevel;

		void Update()
		{
			if (changingColors)
			{
				if (interpolationLevel > transitionTime)
				{
					// Clamping makes the lerp factor reach exactly 1, so the colour equals the
					// target and the transition ends. With transitionTime 0.5, once the
					// accumulated time passes 0.5 the factor becomes 1.
					interpolationLevel = transitionTime;
				}
					tempColor = Color.Lerp(actualColor, targetColor, interpolationLevel / transitionTime);
					interpolationLevel += Time.deltaTime;
					directionalLight.color = tempColor;
					if (tempColor == targetColor)
					{
						actualColor = targetColor;
						changingColors = false;
					}
				
				return;
			}
			// This check limits how often the raycast runs.
			if (CGC.time - lastTime < checkingTimePeriod)
				return;
			lastTime = CGC.time;
			Ray ray = CGC.i.mainCamera.ViewportPointToRay(new Vector3(.5f, .5f));
			RaycastHit[] hits = Physics.RaycastAll(ray, 1000, GameFlowController.i.GameMechanicsParameters.layers.florPieces);
			foreach (RaycastHit hit in hits)
			{
				BoundPoint cP = hit.collider.GetComponent<BoundPoint>();
				if (cP && cP.sector && cP.sector.building)
				{
					if(cP.Cult == CGC.i.PlayersControler.localPlayer.Cult)
					{
						if (actualColor != cP.DirectionalLightWhenLocal)
						{
							ChangeColors(cP.DirectionalLightWhenLocal);
						}
					}
					else
					{
						if(cP.Cult != Cult.NeutralCult())
						{
							if(actualColor != cP.DirectionalLightWhenEnemy)
							{
							ChangeColors(cP.DirectionalLightWhenEnemy);	
							}
						}
						else
						{
							if(actualColor != cP.DirectionalLightWhenNeutral)
							{
							ChangeColors(cP.DirectionalLightWhenNeutral);	
							}
						}
					}
					break;
				}
			}
		}

		internal void ChangeColors(Color newColor)
		{
			interpolationLevel = 0;
			tempColor = actualColor;
			targetColor = newColor;
			changingColors = true;
		}
	}
}
