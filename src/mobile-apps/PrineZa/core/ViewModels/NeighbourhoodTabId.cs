/*
 * Identifies six neighbourhood tabs, from Housing (0) to QualityOfLife (5).
 */
using SymeFen.Core;
using GalaSoft.MvvmLight.Command;

namespace PrineZa.Core.ViewModels
{
    public enum NeighbourhoodTabId
    {
        Housing,
        People,
        Economy,
        School,
        Environment,
        QualityOfLife
    }
}
