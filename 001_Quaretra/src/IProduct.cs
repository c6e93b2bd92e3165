/*
 * Read-only product view: item and itemName are long codes, plus a quantity.
 */
namespace Quaretra {
    public interface IProduct {
        long item { get; }
        long itemName { get; }
        int quantity { get; }
    }
}
