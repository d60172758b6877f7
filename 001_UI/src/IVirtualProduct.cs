/*
 * Contract for a priced item that exposes a numeric id, a product kind, a price and a string
 * product id.
 */
using System;

public interface IVirtualProduct
{

    int Pr_Id { get; }
    VirtualProduct ProductType { get; }

    int Pr_Price { get; }

    String ProductId { get; }

}
