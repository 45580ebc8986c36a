/*
 * Versions take 0 to 5 in listed order, NotSupported is 6, default is Revit2020.
 */
namespace Clarity.DistributedTasks.ClarityCloud.Models;

internal enum RevitVersion
{
	Revit2020 = 0,
	Revit2021 = 1,
	Revit2022 = 2,
	Revit2023 = 3,
	Revit2024 = 4,
	Revit2025 = 5,
	NotSupported = 6,
}
