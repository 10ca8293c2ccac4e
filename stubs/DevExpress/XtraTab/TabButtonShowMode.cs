// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraTab), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraTab
{
	/// <summary>
	/// When a tab header shows its Prev/Next buttons: always (Default), or only when there is more than one page.
	/// </summary>
	public enum TabButtonShowMode
	{
		Default,
		WhenNeeded
	}
}
