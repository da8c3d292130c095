/*
 * Supplies the map container to its base loader. All twelve GetConfigVariant overrides return the
 * one MapsConfig assigned in the inspector, so whichever variant the base class requests, it
 * receives the same set of MarkerLayout objects.
 */
using Gladiabots;
using ColorPalette;
using UnityEngine;

public class MapConfigLoader : ConfigLoaderBase<MarkerLayout>
{
	/// <summary>
	/// Assigned in the inspector. MapsConfig derives from
	/// StorableObjectsContainer&lt;MarkerLayout&gt;, so it is returned without conversion. If this
	/// field is left unassigned, every variant returns null.
	/// </summary>
	[SerializeField]
	protected MapsConfig config;

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantOne()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantTwo()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantThree()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantFour()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantFive()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantSix()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantSeven()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantEight()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantNine()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantTen()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantEleven()
	{
		return config;
	}

	protected override StorableObjectsContainer<MarkerLayout> GetConfigVariantTwelve()
	{
		return config;
	}
}
