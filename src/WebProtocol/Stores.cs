// The store requests (purchase, exchange) import this namespace; nothing of it is used yet.
namespace Stores
{
}
