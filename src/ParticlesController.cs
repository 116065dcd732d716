/*
 * Plays particle effects grouped into arrays set in the Inspector, one group per building, car
 * paint layer, car motion or touch. Every method just picks a group and calls Play on each system
 * in it. Car paint also recolours three renderer sets first and returns how long the effect lasts.
 */
using UnityEngine;

public class ParticlesController : MonoBehaviour
{
	public ParticleSystem[] garageParticles;
	public ParticleSystem[] paintParticles;
	public ParticleSystem[] dynoParticles;
	public ParticleSystem[] windTunnelParticles;
	public ParticleSystem[] officeParticles;
	public ParticleSystem[] carPaintParticles1;
	public ParticleSystemRenderer[] carPaintParticleRenderer1;
	public ParticleSystem[] carPaintParticles2;
	public ParticleSystemRenderer[] carPaintParticleRenderer2;
	public ParticleSystem[] carPaintParticles3;
	public ParticleSystemRenderer[] carPaintParticleRenderer3;
	public ParticleSystem[] carAccelerationParticles;
	public ParticleSystem exhaustAccelerationParticles;
	public ParticleSystem[] carCorneringParticlesL;
	public ParticleSystem[] carCorneringParticlesR;
	public ParticleSystem TouchParticles;

	public Color[] colors;
	public Color[] colors2;
	public Color[] colors3;

	private static ParticlesController _instance;
	public static ParticlesController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<ParticlesController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Shop and any other unlisted value fall through with the initial garage set, so they play the
	/// garage particles.
	/// </summary>
	public void PlayParticlesForBuilding(Buildings building)
	{
		ParticleSystem[] sets = garageParticles;

		switch (building)
		{
			case Buildings.Garage:
				sets = garageParticles;
				break;
			case Buildings.Paint:
				sets = paintParticles;
				break;
			case Buildings.Dyno:
				sets = dynoParticles;
				break;
			case Buildings.Aero:
				sets = windTunnelParticles;
				break;
			case Buildings.Office:
				sets = officeParticles;
				break;
			case Buildings.Shop:
				break;
			default:
				break;
		}

		foreach (var p in sets)
		{
			p.Play();
		}
	}

	public void PlayCarCorneringParticles(bool left)
	{
		if (left)
		{
			foreach (var p in carCorneringParticlesL)
			{
				p.Play();
			}
		}
		else
		{
			foreach (var p in carCorneringParticlesR)
			{
				p.Play();
			}
		}
	}

	public void PlayCarAccelerationParticles()
	{
		foreach (var p in carAccelerationParticles)
		{
			p.Play();
		}
	}

	public void PlayExhaustAccelerationParticles()
	{
		exhaustAccelerationParticles.Play();
	}

	/// <summary>
	/// The index `no` must be valid in colors, colors2 and colors3. Each colour array drives one
	/// renderer set. The material colours are set before Play so the burst starts in the new
	/// colour. The returned value is the duration of the first system in set 1, so
	/// carPaintParticles1 must not be empty.
	/// </summary>
	public float PlayParticlesForCarPaint(int no)
	{
		foreach (var p in carPaintParticleRenderer1)
		{
			p.material.color = colors[no];
		}

		foreach (var p in carPaintParticleRenderer2)
		{
			p.material.color = colors2[no];
		}

		foreach (var p in carPaintParticleRenderer3)
		{
			p.material.color = colors3[no];
		}

		foreach (var p in carPaintParticles1)
		{
			p.Play();
		}

		foreach (var p in carPaintParticles2)
		{
			p.Play();
		}

		foreach (var p in carPaintParticles3)
		{
			p.Play();
		}

		return carPaintParticles1[0].duration;
	}

	/// <summary>
	/// A single system is moved to the touch point and restarted, so a new touch restarts the
	/// effect at the new spot.
	/// </summary>
	public void PlayTouchParticles(Vector3 pos)
	{
		TouchParticles.transform.position = pos;
		TouchParticles.Play();
	}
}
